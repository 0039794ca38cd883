/*
 * Static helpers for tracking typed words: they follow the word being typed key by key, decide
 * when to predict a next word, and fix capitalization. Through Win32 calls they turn virtual keys
 * into characters for the active keyboard layout, and they convert and compare WPF colors. Several
 * character decisions depend on the culture of the active layout, taken from the low 16 bits of
 * its handle. The rest are small checks on key codes and cultures, a point conversion, and
 * applying a MahApps theme to a window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Ixrarel.Windows.Interop.HookListeners.WinAPI;
using Ixrarel.WindowsAPI;
using Microsoft.Win32;
using Point = System.Windows.Point;


namespace Ixrarel.Windows.Common.Helpers
{
    public static class Utilities
    {
        /// <summary>
        /// Capacity of the buffer ToUnicodeEx writes into; only its first character is ever used.
        /// </summary>
        private const int KeyBufferSize = 2;
        private static readonly string delimeters = "()=#%&/*\\^<>	{}\'[]+~Ёґ`%¤#@Ј$Ђ_:;|£$€";
        /// <summary>
        /// Typing one of these ends the current word, and DetectCurrentWord returns the word
        /// unchanged.
        /// </summary>
        private static readonly string wordBorderDelimeters = " ,-:;.?!\r\n";
        private static readonly string wordStartDelimeters = "*>/)]";
        /// <summary>
        /// Sentence endings after which UpdateUpperCase capitalizes.
        /// </summary>
        private static readonly char[] engSentenceDelimeters = {'.', '?', '!'};

        #region Key Utils

        private static readonly List<System.Windows.Forms.Keys> FKeys = new List<System.Windows.Forms.Keys>()
        {
            System.Windows.Forms.Keys.F1,
            System.Windows.Forms.Keys.F2,
            System.Windows.Forms.Keys.F3,
            System.Windows.Forms.Keys.F4,
            System.Windows.Forms.Keys.F5,
            System.Windows.Forms.Keys.F6,
            System.Windows.Forms.Keys.F7,
            System.Windows.Forms.Keys.F8,
            System.Windows.Forms.Keys.F9,
            System.Windows.Forms.Keys.F10,
            System.Windows.Forms.Keys.F11,
            System.Windows.Forms.Keys.F12,
        };

        /// <summary>
        /// Modifier, Windows, deletion and lock keys matched by IsControlButtonPressed.
        /// </summary>
        private static readonly List<System.Windows.Forms.Keys> KeysToExcept = new List<System.Windows.Forms.Keys>()
        {
            System.Windows.Forms.Keys.RShiftKey,
            System.Windows.Forms.Keys.LShiftKey,
            System.Windows.Forms.Keys.RMenu,
            System.Windows.Forms.Keys.LMenu,
            System.Windows.Forms.Keys.LControlKey,
            System.Windows.Forms.Keys.RControlKey,
            System.Windows.Forms.Keys.LWin,
            System.Windows.Forms.Keys.RWin,
            System.Windows.Forms.Keys.Delete,
            System.Windows.Forms.Keys.Back,
            System.Windows.Forms.Keys.Capital,
            System.Windows.Forms.Keys.NumLock
        };

        #endregion

        /// <summary>
        /// Checks run in order: a border character keeps the word, a letter is appended (or starts
        /// a new word when the word is empty), a navigation key or word-start character keeps a
        /// non-empty word, and anything else clears it. For example "ca" plus 't' gives "cat",
        /// "cat" plus ' ' gives "cat", and "cat" plus '5' gives an empty string. isDeleteMode
        /// depends only on the key.
        /// </summary>
        public static string DetectCurrentWord(string word, char lastPressedChar, int lastPressedKey, out bool isDeleteMode)
        {
            isDeleteMode = lastPressedKey == (int) System.Windows.Forms.Keys.Back ||
                           lastPressedKey == (int) System.Windows.Forms.Keys.Delete;

            if (wordBorderDelimeters.Contains(lastPressedChar))
                return word;

            if (string.IsNullOrEmpty(word) && char.IsLetter(lastPressedChar))
                return lastPressedChar.ToString();

            if (char.IsLetter(lastPressedChar))
                return word + lastPressedChar;

            if (IsNavigateButtons(lastPressedKey) && !string.IsNullOrEmpty(word))
                return word;

            if (IsWordStartDeilmeter(lastPressedChar) && !string.IsNullOrEmpty(word))
                return word;

            return string.Empty;
        }

        private static bool IsWordStartDeilmeter(char character)
        {
            return wordStartDelimeters.Contains(character);
        }

        /// <summary>
        /// Back, Delete and Enter count as navigation here as well as the arrows, Home and End.
        /// </summary>
        public static bool IsNavigateButtons(this int key)
        {
            switch (key)
            {
                case (int) System.Windows.Forms.Keys.Back:
                case (int) System.Windows.Forms.Keys.Delete:
                case (int) System.Windows.Forms.Keys.Left:
                case (int) System.Windows.Forms.Keys.Right:
                case (int) System.Windows.Forms.Keys.Up:
                case (int) System.Windows.Forms.Keys.Down:
                case (int) System.Windows.Forms.Keys.Home:
                case (int) System.Windows.Forms.Keys.End:
                case (int) System.Windows.Forms.Keys.Enter:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsAllowProcessWordinfo(char charPressed, int key, char oldChar = '\0')
        {
            return !(charPressed == 0) || IsNavigateButtons(key);
        }

        /// <summary>
        /// Accepts whatever ColorConverter parses, such as "#RRGGBB" or "#AARRGGBB"; any string it
        /// rejects yields AntiqueWhite instead of an exception.
        /// </summary>
        public static System.Windows.Media.Color MakeColorFromHex(string hexColor)
        {
            try
            {
                var converter = new ColorConverter();
                return (System.Windows.Media.Color)ColorConverter.ConvertFromString(hexColor);
            }
            catch (Exception)
            {
                return System.Windows.Media.Colors.AntiqueWhite;
            }
        }

        /// <summary>
        /// Compares the squared RGB distance with the squared threshold and ignores alpha. For
        /// example (100,100,100) and (130,140,100) differ by 30 and 40, giving 2500, which equals
        /// 50², so they are close at the default threshold.
        /// </summary>
        public static bool ColorsAreClose(System.Windows.Media.Color a, System.Windows.Media.Color z, int threshold = 50)
        {
            int r = (int) a.R - z.R,
                g = (int) a.G - z.G,
                b = (int) a.B - z.B;
            return (r * r + g * g + b * b) <= threshold * threshold;
        }

        /// <summary>
        /// Writes R, G and B as two uppercase hex digits each, high nibble first, dropping alpha;
        /// R=255, G=128, B=0 gives "#FF8000".
        /// </summary>
        public static string MakeHexFromColor(System.Windows.Media.Color color)
        {
            char[] hex = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};
            try
            {
                var bytes = new byte[] { color.R, color.G, color.B };
                char[] chars = new char[bytes.Length * 2];
                for (var i = 0; i < bytes.Length; i++)
                {
                    int b = bytes[i];
                    chars[i * 2] = hex[b >> 4];
                    chars[i * 2 + 1] = hex[b & 0xF];
                }
                return "#" + new string(chars);
            }
            catch (Exception)
            {
                return "#FFFFFF";
            }
        }

        #region Working With Keyboard Keys

        /// <summary>
        /// Navigation keys other than Back, a null text, and text already ending in the key code
        /// read as a character all rule out a prediction; otherwise it predicts only when the next
        /// character is a space or the key's low 16 bits equal the Space key code.
        /// </summary>
        public static bool IsNextWordPrediction(int key, string text, char nextChar)
        {
            if (IsNavigateButtons(key) && key != (int) System.Windows.Forms.Keys.Back)
                return false;
            if (text == null || text.EndsWith(char.ToString((char) key)))
                return false;
            return nextChar == ' ' || (ushort) key == (int) System.Windows.Forms.Keys.Space;
        }

        /// <summary>
        /// Translates the key with ToUnicodeEx under the active layout and the given key state. A
        /// single character, or a result of more than one, yields the first character written; a
        /// dead key (-1), no translation (0) or an empty buffer yields '\0'.
        /// </summary>
        public static char GetCharFromKey(int virtualKey, byte[] keyboardState)
        {
            char result = '\0';
            var hkl = KeyboardNativeMethods.GetActiveKeyboardLayout();
            NativeMethods.MapVirtualKey((uint) virtualKey, 0);

            var sb = new StringBuilder(KeyBufferSize);
            var rc = NativeMethods.ToUnicodeEx(virtualKey, 0, keyboardState, sb, sb.Capacity, 0, hkl);

            switch (rc)
            {
                case 1:
                    {//normal char
                        if (sb.Length == 0)
                            return result;
                        result = sb[0];
                        break;
                    }

                case -1:
                    break;
                case 0:
                    break;
                default:
                    if (sb.Length == 0)
                        return result;
                    result = sb[0];
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same translation using the live keyboard state; if GetKeyboardState returns 0 it instead
        /// converts the MapVirtualKeyEx result for the active layout to a char.
        /// </summary>
        public static char GetCharFromKey(int virtualKey)
        {
            char result = '\0';

            var keyboardState = new byte[256];

            NativeMethods.GetKeyState(0x20);
            var hkl = KeyboardNativeMethods.GetActiveKeyboardLayout();

            if (NativeMethods.GetKeyboardState(keyboardState) == 0)
                return Convert.ToChar(NativeMethods.MapVirtualKeyEx((uint)virtualKey, 2, hkl));
            
            NativeMethods.MapVirtualKey((uint) virtualKey, 0);

            var sb = new StringBuilder(KeyBufferSize);
            var rc = NativeMethods.ToUnicodeEx(virtualKey, 0, keyboardState, sb, sb.Capacity, 0, hkl);

            switch (rc)
            {
                case 1:
                    {//normal char
                        if (sb.Length == 0) 
                            return result;
                        result = sb[0];
                        break;
                    }
                    
                case -1:
                    break;
                case 0:
                    break;
                default:
                    if (sb.Length == 0)
                        return result;
                    result = sb[0];
                    break;
            }
            return result;
        }
        
        /// <summary>
        /// Allows letters, hyphen, backtick, apostrophe and character code 8217; an empty string
        /// also counts as valid.
        /// </summary>
        public static bool IsValidWord(this string word)
        {
            return word.All(c =>  char.IsLetter(c) || c == '-' || c == '`' || c == 8217 || c == '\'');
        }
        

        /// <summary>
        /// Capitalizes when the left context is null or blank, or when it ends, after trimming
        /// trailing whitespace, in '.', '?' or '!'. With "Done. " the word "next" becomes "Next";
        /// after "Done, " it stays "next".
        /// </summary>
        public static string UpdateUpperCase(this string word, string leftContext)
        {
            if (string.IsNullOrEmpty(word))
                return string.Empty;

            if (string.IsNullOrEmpty(leftContext) || leftContext.TrimEnd().Length == 0)
                return word.FirstLetterToUpper();

            var ch = leftContext.TrimEnd().Last();

            if (engSentenceDelimeters.Contains(ch))
                return word.FirstLetterToUpper();

            return word;
        }

        /// <summary>
        /// Uppercases only the character at index 0, with the current culture, so "hello world"
        /// becomes "Hello world".
        /// </summary>
        public static string FirstLetterToUpper(this string word)
        {
            if (string.IsNullOrEmpty(word))
                return string.Empty;
            return string.Concat<char>(word.Select((c, index) => index != 0 ? c : char.ToUpper(c)));
        }


        public static uint GetVirtualKey(char key)
        {
            var hkl = NativeMethods.GetKeyboardLayout(KeyboardNativeMethods.GetActiveKeyboardLayout());
            // The low byte is the key; -1 means no key types the character.
            short keyScan = NativeMethods.VkKeyScanEx(key, hkl);
            // The shift state in the high byte is discarded.
            uint code = keyScan == -1 ? 0 : (uint) (keyScan & 0xFF);

            uint returnCode = code;

            var keyCode = (System.Windows.Forms.Keys) (int) code;

            // Back, Tab and Delete are reported as 0, the same as a character with no key.
            if (keyCode == System.Windows.Forms.Keys.None)
                returnCode = 0;
            else if (keyCode == System.Windows.Forms.Keys.Back || keyCode == System.Windows.Forms.Keys.Tab || keyCode == System.Windows.Forms.Keys.Delete)
                returnCode = 0;

            return returnCode;
        }

        /// <summary>
        /// keys carries the modifier flags and keyCode the bare key. OemOpenBrackets with Ctrl+Alt
        /// or with Shift gives '+', and any other Ctrl+Alt combination gives '\0'. The switch
        /// compares the whole keys value, so a case matches only when no modifier flag is set;
        /// unmatched keys give '\0'.
        /// </summary>
        public static char GetCharFromKeyCode(System.Windows.Forms.Keys keyCode, System.Windows.Forms.Keys keys, bool shiftOn)
        {
            if ((keys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control &&
                (keys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt &&
                keyCode == System.Windows.Forms.Keys.OemOpenBrackets)
                return '+';

            if ((keys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift &&
                keyCode == System.Windows.Forms.Keys.OemOpenBrackets)
                return '+';

            if ((keys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control &&
                (keys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)
                return '\0';

            switch (keys)
            {
                case System.Windows.Forms.Keys.OemQuestion:
                    // The low 16 bits of the layout handle are its language ID; under es-ES this
                    // key gives '\0', otherwise '?'.
                    return
                        new CultureInfo(Convert.ToInt32(KeyboardNativeMethods.GetActiveKeyboardLayout()) & 0xFFFF)
                            .Name == "es-ES"
                            ? '\0'
                            : '?';
                case System.Windows.Forms.Keys.D1:
                    if (shiftOn) return '!';
                    break;
                case System.Windows.Forms.Keys.OemOpenBrackets:
                    if (shiftOn) return '`';
                    return '\0';
                case System.Windows.Forms.Keys.OemSemicolon:
                    // Under de-DE or en-US the key gives '\0'; elsewhere its key code is returned
                    // cast to a char.
                    var culture = new CultureInfo(Convert.ToInt32(KeyboardNativeMethods.GetActiveKeyboardLayout()) & 0xFFFF);
                    if (culture.Name == "de-DE" || culture.Name == "en-US")
                        return '\0';
                    return (char) keys;
                // Both keys return their own key code as a char only under fr-FR.
                case System.Windows.Forms.Keys.OemPipe:
                case System.Windows.Forms.Keys.OemCloseBrackets:
                    return
                        new CultureInfo(Convert.ToInt32(KeyboardNativeMethods.GetActiveKeyboardLayout()) & 0xFFFF)
                            .Name == "fr-FR"
                            ? (char) keys
                            : '\0';
                case System.Windows.Forms.Keys.OemQuotes:
                    {
                        var ci = new CultureInfo(Convert.ToInt32(KeyboardNativeMethods.GetActiveKeyboardLayout()) & 0xFFFF);
                        if (ci.Name == "nb-NO" || ci.Name == "nn-NO" || ci.Name == "de-DE")
                            return '\0';
                        return (char)keys;
                    }                    
                case System.Windows.Forms.Keys.Oem8:
                    return (char) keys;
                case System.Windows.Forms.Keys.Multiply:
                    return '*';
                case System.Windows.Forms.Keys.OemPeriod:
                    if (!shiftOn)
                        return '!';
                    return '\0';
                case System.Windows.Forms.Keys.Oemplus:
                    return '?';
            }

            return '\0';
        }

        /// <summary>
        /// Each coordinate is truncated toward zero by the int cast; null stays null.
        /// </summary>
        public static System.Drawing.Point? ToPoint(this Point? point)
        {
            if (!point.HasValue)
                return null;
            return new System.Drawing.Point((int)point.Value.X, (int)point.Value.Y);
        }

        /// <summary>
        /// Compares the lowercased two-letter ISO name, so any "nb" or "nn" culture matches
        /// whatever its region.
        /// </summary>
        public static bool IsNorwegianCulture(CultureInfo ci)
        {
            return ci.TwoLetterISOLanguageName.ToLower().Equals("nb") ||
                   ci.TwoLetterISOLanguageName.ToLower().Equals("nn");
        }

        public static bool IsGermanCulture(CultureInfo ci)
        {
            return ci.TwoLetterISOLanguageName.ToLower().Equals("de");
        }

        /// <summary>
        /// Registers the grey accent and dark theme from resource dictionaries in this assembly,
        /// then applies both to the window.
        /// </summary>
        public static void SetWindowAccentFromProductConfig(IIxrarelProductConfig config, Window window)
        {
            MahApps.Metro.ThemeManager.AddAccent("CustomAccentIxrarelGrey",
                    new Uri("pack://application:,,,/Ixrarel.Windows.Common;component/Themes/IxrarelGrey.xaml"));
            
            MahApps.Metro.ThemeManager.AddAppTheme("CustomDark", new Uri("pack://application:,,,/Ixrarel.Windows.Common;component/Themes/BaseDark.xaml") );

            MahApps.Metro.ThemeManager.ChangeAppStyle(window, MahApps.Metro.ThemeManager.GetAccent("CustomAccentIxrarelGrey"), MahApps.Metro.ThemeManager.GetAppTheme("CustomDark"));
        }
        
        public static bool IsFButtonPressed(int key)
        {
            return FKeys.Any(fKey => key == (int)fKey);
        }

        public static bool IsControlButtonPressed(int key)
        {
            return KeysToExcept.Any(exceptKey => key == (int)exceptKey);
        }
        
        /// <summary>
        /// Looks the color up by its lowercase "#rrggbb" form without alpha, so the map's keys must
        /// use that form. A hit gives a brush of the mapped color, and an unparsable value there
        /// gives AntiqueWhite; a miss keeps the original color and its alpha.
        /// </summary>
        public static Brush GetAlphaBrush(Dictionary<string, string> colorsCorrectionPrediction, Color color)
        {
            var hex = MakeHexFromColor(color).ToLower();
            if (!colorsCorrectionPrediction.ContainsKey(hex))
                return new SolidColorBrush(color);

            return new SolidColorBrush(MakeColorFromHex(colorsCorrectionPrediction[hex]));
      
        }

        #endregion
    }
}
