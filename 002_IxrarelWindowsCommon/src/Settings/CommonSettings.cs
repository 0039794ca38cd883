/*
 * Holds the default settings values and a font description type that converts between a
 * semicolon-separated "Key=Value" string, WPF text properties and Win32 font structures, plus a
 * client that fetches a login token and then a guid from a school server over HTTP. TypefaceEx
 * keeps font family, style, weight, size, colour and two decoration flags; only its string form is
 * serialized, and both string directions go through ToString and InitializeFromString. Its LOGFONT
 * and CHOOSEFONT methods each cover part of the state, so a full round trip needs both pairs.
 * SchoolServerHelper needs a token from LogInAndGetToken before GetGuidForToken can send it.
 */
namespace Ixrarel.Windows.Common.Settings
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Media;
	using System.Xml.Serialization;
	using Win32 = Microsoft.Win32;
	using WinRegistry = Microsoft.Win32.Registry;
	using System.Windows.Controls;
	using Ixrarel.Windows.TXControls;
	using TXTextControl;

using Ixrarel.Voices;
	using AccessFlags = Microsoft.Win32.RegistryKeyPermissionCheck;
	using RegistryRights = System.Security.AccessControl.RegistryRights;
	using Guard = System.Diagnostics.Debug;
	using Ixrarel.Windows.Common.UI;

	using Ixrarel.Windows.Common.PredictionCorrection;

	using Ixrarel.Windows.Interop.HookListeners.HotKeys;
	using System.Windows.Interop;
	using System.Runtime.CompilerServices;
	using Ixrarel.SpellCheckProvider;
	using Ixrarel.Windows.Interop.EditDocHandler;
	using System.Collections.Concurrent;

    #endregion

    #region Common settings defaults

    public static class CommonSettingsConstants
	{
		public const bool DefaultViewNextWord = true;
		public const CorrectionMode DefaultCorrectionType = CorrectionMode.SuggestCorrection;
		public const PredictionMode DefaultPredictionType = PredictionMode.PredictNextWord;
		public const SpellerSchoolMode DefaultSpellerSchoolMode = SpellerSchoolMode.High;
		public const SpellerVocabularySize DefaultSpellerVocabularySize = SpellerVocabularySize.Large;
		public const SpellerCompoundsMode DefaultSpellerCompoundsMode = SpellerCompoundsMode.SuggestNew;
		public const SpellerSuggestionMode DefaultSpellerSuggestionMode = SpellerSuggestionMode.Advanced;
		public const SpellCheckMode DefaultCurrentCheckMode = SpellCheckMode.Default;
		public const bool DefaultPredictionEnabled = true;
		public const bool DefaultPredictionFollowCaret = true;
		public const string DefaultBackgroundColorPrediction = "#82c6f3";
		public const string DefaultFontColorCorrection = "#FF000000";
		public const string DefaultBackgroundColor = "#f7f7f7";
		public const string DefaultBackgroundColorCorrection = "#8cda74";
		/// <summary>
		/// Uses the same "Key=Value;..." layout that TypefaceEx.InitializeFromString parses, so it
		/// can be passed straight to the string constructor.
		/// </summary>
		public const string DefaultFontCorrection = "Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false";
		public const string DefaultCulture = "nb-NO";
		public const SelectSuggestionOptions DefaultActiveSelectSuggestionType = SelectSuggestionOptions.Fkeys;
		public const bool DefaultShowKeyCombosPrediction = true;
		public const bool DefaultShowKeyCombosCorrection = false;
		public const int DefaultHoverDelayForVoice = 200; //Milliseconds
		public const int DefaultSpeechSynthesisIndex = 0;
		public const bool DefaultShowMyWordFirst = false;
		public const bool DefaultShowDividingLines = true;

		/// <summary>
		/// Each key is a background colour from the palette and its value a second shade paired
		/// with it; lookups need the exact lowercase key text.
		/// </summary>
		public static readonly Dictionary<string, string> ColorsCorrectionPredictionMap = new Dictionary<string, string>()
		{
			{"#82c6f3", "#67adda" },// light blue
			{"#8cda74", "#7bbd6d" },// light green
			{"#e1e876", "#cfd45e" },// yellow
			{"#ff8b8b", "#e87474" },// red
			{"#fc89e8", "#d478c3" },// magenta
			{"#7596ff", "#6384ed" },// blue
			{"#3ad27f", "#1ec58e" },// green
			{"#f1c55c", "#dab04c" },// orange
			{"#ff488a", "#e43f7b" },// pink
			{"#ae6cfe", "#965ddb" },// violet
		};
		
		public static readonly string[] FontColors = new[]
		{
			"#262e38",
			"#233a84",//blue
			"#394554",//gray
			"#10703b",//green
			"#f7f7f7",//white
			"#946d11",//yellow
			"#561c9d",//violet
			"#7b0e34",//red
		};
	}

	#endregion

	/// <summary>
	/// Only SerializableValue is a DataMember, so the whole typeface is stored as one string and
	/// rebuilt through InitializeFromString on load.
	/// </summary>
	[DataContract]
	public class TypefaceEx
	{
		public FontFamily FontFamily { get; set; }

		public System.Windows.FontStyle Style { get; set; }

		public System.Windows.FontWeight Weight { get; set; }

		public double FontSize { get; set; }


		private bool IsUnderline { get; set; }

		private bool IsStrikethrough { get; set; }

		public TextDecorationCollection TextDecorations
		{
			// Builds a new collection on every read, with pens drawn in the current Color, so a
			// Color change shows up in the next read but not in collections already handed out.
			get
			{
				TextDecorationCollection textDecorations = new TextDecorationCollection();
				if (IsUnderline == true)
				{
					textDecorations.Add(new TextDecoration
					{
						Location = TextDecorationLocation.Underline,
						Pen = new Pen(new SolidColorBrush(Color), 1.0),
						PenThicknessUnit = TextDecorationUnit.FontRecommended
					});
				}
				if (IsStrikethrough == true)
				{
					textDecorations.Add(new TextDecoration
					{
						Location = TextDecorationLocation.Strikethrough,
						Pen = new Pen(new SolidColorBrush(Color), 1.0),
						PenThicknessUnit = TextDecorationUnit.FontRecommended
					});
				}
				return textDecorations;
			}
			set
			{
				// Both flags are cleared first, so assigning an empty collection removes all
				// decorations; locations other than underline and strikethrough are ignored.
				IsUnderline = false;
				IsStrikethrough = false;
				foreach (TextDecoration textDecoration in value)
				{
					if (textDecoration.Location == TextDecorationLocation.Underline)
					{
						IsUnderline = true;
					}
					if (textDecoration.Location == TextDecorationLocation.Strikethrough)
					{
						IsStrikethrough = true;
					}
				}
			}
		}

		public Color Color { get; set; }

		[DataMember]
		public string SerializableValue
		{
			get { return ToString(); }
			set { InitializeFromString(value); }
		}

		public TypefaceEx()
		{
		}

		public TypefaceEx(TypefaceEx typefaceEx)
		{
			this.FontFamily = typefaceEx.FontFamily;
			this.Style = typefaceEx.Style;
			this.Weight = typefaceEx.Weight;
			this.FontSize = typefaceEx.FontSize;
			this.IsUnderline = typefaceEx.IsUnderline;
			this.IsStrikethrough = typefaceEx.IsStrikethrough;
			this.Color = typefaceEx.Color;
		}

		public TypefaceEx(string typeFaceExStr)
		{
			InitializeFromString(typeFaceExStr);
		}

		public void InitializeFromString(string typeFaceExStr)
		{
			NameValueCollection keyValueList = new NameValueCollection();

			// Pieces that do not split into exactly two parts are dropped, so a value that itself
			// contains '=' is lost, as is an empty segment.
			var keyValuePairs = typeFaceExStr.Split(new char[] { ';' })
				.Select(item => Regex.Split(item, "=")).Where(a => (a.Length == 2));
			foreach (var keyValuePair in keyValuePairs)
				keyValueList.Add(keyValuePair[0], keyValuePair[1]);

			// A repeated key is appended by NameValueCollection and its indexer then returns the
			// values joined by commas, which the converters below would receive as one string.
			this.FontFamily = new FontFamily(keyValueList["Family"]);
			this.Color = (Color)(ColorConverter.ConvertFromString(keyValueList["Color"]) ?? Colors.Black);
			this.Weight = (FontWeight)(new FontWeightConverter().ConvertFromString(keyValueList["Weight"]) ?? FontWeights.Normal);
			this.Style = (FontStyle)(new FontStyleConverter().ConvertFromString(keyValueList["Style"]) ?? FontStyles.Normal);
			// A missing decoration key gives null, which Convert.ToBoolean turns into false;
			// ToString relies on this by writing these keys only when true.
			this.IsUnderline = Convert.ToBoolean(keyValueList["UnderlineDecoration"]);
			this.IsStrikethrough = Convert.ToBoolean(keyValueList["StrikethroughDecoration"]);
			// For example "Size=18" gives 18.0.
			this.FontSize = (double)(new FontSizeConverter().ConvertFromString(keyValueList["Size"]) ?? 12);

		}

		public override string ToString()
		{
			var keys = new NameValueCollection();

            // Family is written only when a family with names is set; the first name in the
            // collection is taken.
            if (FontFamily != null && FontFamily.FamilyNames != null)
            {
                keys.Add("Family", FontFamily.FamilyNames.Values.First() ?? "Arial");
            }
			keys.Add("Color", Color.ToString());
			keys.Add("Weight", new FontWeightConverter().ConvertToString(Weight) ?? "Normal");
			keys.Add("Style", new FontStyleConverter().ConvertToString(Style) ?? "Normal");
			keys.Add("Size", new FontSizeConverter().ConvertToString(FontSize) ?? "12");
			if (IsUnderline == true)
			{
				keys.Add("UnderlineDecoration", "true");
			}
			if (IsStrikethrough == true)
			{
				keys.Add("StrikethroughDecoration", "true");
			}
			// Keys keep insertion order, giving e.g. "Family=Segoe
			// UI;Color=#FF010101;Weight=Normal;Style=Normal;Size=18" for a font without
			// decorations.
			return string.Join(";", keys.Keys.Cast<string>().Select((string key) => key + "=" + keys[key]));
		}

		/// <summary>
		/// Fills face name, weight, italic, decorations and height; colour and point size travel
		/// separately through FillChooseFont.
		/// </summary>
		public WindowsAPI.LOGFONT ToLogFont()
		{
			WindowsAPI.LOGFONT result = default(WindowsAPI.LOGFONT);

            if (FontFamily != null && FontFamily.FamilyNames != null)
            {
                result.lfFaceName = FontFamily.FamilyNames.Values.First();
            }
            // FontWeight maps directly to the LOGFONT 1 to 1000 weight scale, e.g. Normal gives
            // 400 and Bold 700.
            result.lfWeight = Weight.ToOpenTypeWeight();
			result.lfItalic = (Style == FontStyles.Italic);
			result.lfUnderline = IsUnderline;
			result.lfStrikeOut = IsStrikethrough;
			// Height is given as a positive pixel count converted from FontSize by
			// PixelsFromPoints.
			result.lfHeight = PixelsFromPoints(FontSize);
			return result;
		}

		/// <summary>
		/// Reads name, weight, italic and decorations only; FontSize and Color are left as they
		/// were and are read back through FromChooseFont.
		/// </summary>
		public void FromLogFont(ref WindowsAPI.LOGFONT logFont)
		{
			this.FontFamily = new FontFamily(logFont.lfFaceName);
			this.Weight = FontWeight.FromOpenTypeWeight(logFont.lfWeight);
			if (logFont.lfItalic == true)
			{
				this.Style = FontStyles.Italic;
			}
			else
			{
				this.Style = FontStyles.Normal;
			}
			this.IsUnderline = logFont.lfUnderline;
			this.IsStrikethrough = logFont.lfStrikeOut;
		}

		public void FillChooseFont(ref WindowsAPI.CHOOSEFONT chooseFont)
		{
			chooseFont.rgbColors = ColorAsColorref(Color);
			// CHOOSEFONT keeps size in tenths of a point, so 18 becomes 180; fractions below a
			// tenth are truncated.
			chooseFont.iPointSize = (int)(FontSize * 10.0);
		}

		public void FromChooseFont(ref WindowsAPI.CHOOSEFONT chooseFont)
		{
			this.Color = ColorFromColorref(chooseFont.rgbColors);
			// Reverses FillChooseFont: 180 tenths gives 18.0.
			this.FontSize = (double)chooseFont.iPointSize / 10.0;
		}

		public static int ColorAsColorref(Color color)
		{
			// Packs red into the low byte, then green and blue; R=0x10, G=0x20, B=0x30 gives
			// 0x302010. Alpha is dropped.
			return color.R | (color.G << 8) | (color.B << 16);
		}

		public static Color ColorFromColorref(int colorref)
		{
			// The byte casts keep the low eight bits of each shift, so 0x302010 unpacks back to
			// R=0x10, G=0x20, B=0x30 with full alpha.
			return Color.FromRgb((byte)colorref, (byte)(colorref >> 8), (byte)(colorref >> 16));
		}

		private int PixelsFromPoints(double points)
		{
			// Falls back to the point value truncated to an int when no screen device context is
			// available.
			var result = (int)points;
			var hdc = WindowsAPI.NativeMethods.GetDC(IntPtr.Zero);
			if (hdc != IntPtr.Zero)
			{
				// The device capability read with index 90 is treated as dots per inch in the
				// formula below.
				var vertRes = WindowsAPI.NativeMethods.GetDeviceCaps(hdc, 90);
                WindowsAPI.NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
				// Scales points by vertRes/72; with vertRes 96 and 12 points this gives 96/72*12 =
				// 16 pixels, truncated to an int.
				result = (int)(vertRes / 72.0 * points);
			}
			return result;
		}

		public void ApplyFontToTextBox(TextBox textBox)
		{
			textBox.Foreground = new SolidColorBrush(Color);
			textBox.FontFamily = FontFamily;
			textBox.FontStyle = Style;
			textBox.FontWeight = Weight;
			textBox.FontSize = FontSize;
			// Assigned last so the decoration pens use the Color just applied.
			textBox.TextDecorations = TextDecorations;
		}
		public TypefaceEx(TextBox textBox)
		{
			FontFamily = textBox.FontFamily;
			Style = textBox.FontStyle;
			Weight = textBox.FontWeight;
			FontSize = textBox.FontSize;
			TextDecorations = textBox.TextDecorations;
			// Throws InvalidCastException when the text box's Foreground is not a SolidColorBrush,
			// and fails on null.
			Color = ((SolidColorBrush)textBox.Foreground).Color;
		}
	}
}

namespace Ixrarel.Windows.Common.SchoolServer
{
	#region Using Directives
	using System;
	using System.Collections.Specialized;
	using System.Net.Http;
	using System.Net.Http.Formatting;
	using System.Net.Http.Headers;
	using Ixrarel.Windows.Common.Settings;
	using Newtonsoft.Json;
	#endregion

	public class SchoolServerHelper
	{
		#region Fields (1)
		// The "SchoolServerUri" app setting points it at another server (e.g. this machine).
		static readonly string UriPrefix = System.Configuration.ConfigurationManager.AppSettings["SchoolServerUri"] ?? "http://10.0.0.128:8000/api";

		#endregion Fields

		#region Methods (2)

		/// <summary>
		/// Posts a form-encoded password grant to the Token endpoint and deserializes the JSON
		/// response body into a Token.
		/// </summary>
		public Token LogInAndGetToken(IIxrarelProductConfig config, string username, string password)
		{
			// Username and password are URL-escaped and null becomes empty.
			string formContent = $"username={Uri.EscapeDataString(username ?? string.Empty)}&password={Uri.EscapeDataString(password ?? string.Empty)}&client_id={config.ClientId}&grant_type=password";
			Token token;
			using (HttpClient client = new HttpClient())
			{
				var uri = UriPrefix + "/Token";
				string tokenString;
				// Blocks on .Result for both the request and the body read, so the calling thread
				// waits for the server.
				using (var response = client.PostAsync(uri, new StringContent(formContent)).Result)
				{
					var jsonData = response.Content.ReadAsStringAsync().Result;
					tokenString = jsonData;
				}
				token = JsonConvert.DeserializeObject<Token>(tokenString);
			}
			return token;
		}

		/// <summary>
		/// Sends the token's access_token as a Bearer header and reads the response body as a
		/// string through the formatting extensions.
		/// </summary>
		public string GetGuidForToken(Token token)
		{
			using (HttpClient client = new HttpClient())
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.access_token);
				var uri = UriPrefix + "/api/guid";
				
				using (var response = client.GetAsync(uri).Result)
				{
					return response.Content.ReadAsAsync<String>().Result;
				}
			}
			
		}

		
		#endregion Methods
	}
}
