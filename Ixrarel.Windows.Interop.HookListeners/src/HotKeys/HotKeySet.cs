using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ixrarel.Windows.Interop.HookListeners.Events;

namespace Ixrarel.Windows.Interop.HookListeners.HotKeys
{
    /// <summary>
    /// A named combination of keys. When all its keys are down together (the last one pressed
    /// completes it) the set fires OnHotKeysActivate once, until one of its keys goes up. A
    /// generic modifier (Control, ControlKey, Shift, ShiftKey, Menu, Alt) is down when either of
    /// its sides is; a side key (LControlKey, RShiftKey, ...) only when that side is.
    /// Two sets are == when they hold the same keys.
    /// </summary>
    [TypeConverter(typeof(HotKeySetConverter))]
    public class HotKeySet : INotifyPropertyChanged
    {
        public delegate void HotKeyHandler(object sender, System.Windows.Forms.KeyEventArgs e);

        public event HotKeyHandler OnHotKeysActivate;

        public event PropertyChangedEventHandler PropertyChanged;

        private readonly HashSet<Keys> keysDown = new HashSet<Keys>();
        private bool activated;
        private string name;
        private bool enabled = true;
        private bool isActive = true;
        private List<Keys> hotKeys;

        public HotKeySet() : this(new Keys[0])
        {
        }

        public HotKeySet(IEnumerable<Keys> hotKeys) : this(hotKeys, EventProcessingMode.Global)
        {
        }

        public HotKeySet(IEnumerable<Keys> hotKeys, EventProcessingMode processingMode)
        {
            this.hotKeys = hotKeys.ToList();
            ProcessingMode = processingMode;
        }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// Switched by the user in the settings; a disabled set never fires.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnPropertyChanged(nameof(Enabled)); }
        }

        /// <summary>
        /// Switched by the program (e.g. only while the suggestion window is shown); an inactive
        /// set never fires.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; OnPropertyChanged(nameof(IsActive)); }
        }

        public EventProcessingMode ProcessingMode { get; set; }

        public List<Keys> HotKeys
        {
            get { return hotKeys; }
            set { UpdateHotkeys(value ?? new List<Keys>()); }
        }

        /// <summary>
        /// The keys as the user reads them, modifiers first: "Ctrl+Shift+F1", "Alt+3".
        /// </summary>
        public string HotkeyDisplayString
        {
            get { return string.Join("+", hotKeys.OrderBy(ModifierOrder).Select(DisplayName)); }
        }

        public void UpdateHotkeys(IEnumerable<Keys> keys)
        {
            hotKeys = keys.ToList();
            keysDown.Clear();
            activated = false;
            OnPropertyChanged(nameof(HotKeys));
            OnPropertyChanged(nameof(HotkeyDisplayString));
        }

        /// <summary>
        /// Takes one key event: Fired when this key completed the set, Held when it is a key of
        /// the set pressed again (auto-repeat) while the set stays fired.
        /// </summary>
        internal KeyMatch ProcessKey(Keys keyCode, bool isDown)
        {
            var matching = hotKeys.Where(k => IsSameKey(k, keyCode)).ToList();
            if (matching.Count == 0)
                return KeyMatch.None;
            if (!isDown)
            {
                foreach (var key in matching)
                    keysDown.Remove(key);
                activated = false;
                return KeyMatch.None;
            }
            foreach (var key in matching)
                keysDown.Add(key);
            if (activated)
                return KeyMatch.Held;
            if (!Enabled || !IsActive || keysDown.Count < hotKeys.Distinct().Count())
                return KeyMatch.None;
            activated = true;
            return KeyMatch.Fired;
        }

        internal enum KeyMatch
        {
            None,
            Fired,
            Held
        }

        internal void Raise(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            OnHotKeysActivate?.Invoke(sender, e);
        }

        private static bool IsSameKey(Keys wanted, Keys pressed)
        {
            if (wanted == pressed)
                return true;
            switch (wanted)
            {
                case Keys.Control:
                case Keys.ControlKey:
                    return pressed == Keys.LControlKey || pressed == Keys.RControlKey || pressed == Keys.ControlKey;
                case Keys.Shift:
                case Keys.ShiftKey:
                    return pressed == Keys.LShiftKey || pressed == Keys.RShiftKey || pressed == Keys.ShiftKey;
                case Keys.Alt:
                case Keys.Menu:
                    return pressed == Keys.LMenu || pressed == Keys.RMenu || pressed == Keys.Menu;
                default:
                    return false;
            }
        }

        private static int ModifierOrder(Keys key)
        {
            switch (key)
            {
                case Keys.Control: case Keys.ControlKey: case Keys.LControlKey: case Keys.RControlKey:
                    return 0;
                case Keys.Alt: case Keys.Menu: case Keys.LMenu: case Keys.RMenu:
                    return 1;
                case Keys.Shift: case Keys.ShiftKey: case Keys.LShiftKey: case Keys.RShiftKey:
                    return 2;
                case Keys.LWin: case Keys.RWin:
                    return 3;
                default:
                    return 4;
            }
        }

        private static string DisplayName(Keys key)
        {
            switch (ModifierOrder(key))
            {
                case 0: return "Ctrl";
                case 1: return "Alt";
                case 2: return "Shift";
                case 3: return "Win";
            }
            if (key >= Keys.D0 && key <= Keys.D9)
                return ((int)(key - Keys.D0)).ToString(CultureInfo.InvariantCulture);
            if (key == Keys.Return)
                return "Enter";
            return key.ToString();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public static bool operator ==(HotKeySet a, HotKeySet b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.hotKeys.OrderBy(k => (int)k).SequenceEqual(b.hotKeys.OrderBy(k => (int)k));
        }

        public static bool operator !=(HotKeySet a, HotKeySet b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Reads a set from text such as "Control+F9", "Menu+F12" or "RControlKey" (Keys names joined
    /// by '+'); an empty text is a set with no keys.
    /// </summary>
    public class HotKeySetConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            var keys = text.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(k => (Keys)Enum.Parse(typeof(Keys), k.Trim(), true));
            return new HotKeySet(keys);
        }

        /// <summary>
        /// Not to text: serializers that write convertible types as text would lose the name and
        /// the switches of the set.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType != typeof(string) && base.CanConvertTo(context, destinationType);
        }
    }
}
