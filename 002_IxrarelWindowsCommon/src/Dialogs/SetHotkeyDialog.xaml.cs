/*
 * Records a key combination typed by the user. Each key-down adds the held modifiers and the
 * pressed key to a working list. Each key-up turns that list into a HotKeySet. The view model
 * decides whether the combination is already in use, and the result updates the display string and
 * HotKeySetSupported. The list is then cleared, so the next key press starts a new combination.
 * The close button copies the accepted combination's keys back into the list and hides the window,
 * leaving HotKeys readable by the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using MahApps.Metro.Controls;
using Keys = System.Windows.Forms.Keys;

namespace Ixrarel.Windows.Common.Dialogs
{
    /// <summary>
    /// Interaction logic for SetHotkeyDialog.xaml
    /// </summary>
    public partial class SetHotkeyDialog : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// The fields are set before InitializeComponent, so bindings see the current hotkey's
        /// display string from the start. Both keyboard handlers are attached with AddHandler at
        /// window level.
        /// </summary>
        public SetHotkeyDialog(HotKeySet hotKey, HotkeyViewModel hotkeyViewModel, IIxrarelProductConfig ixrarelProductConfig, string hotKeyUCHotkeyInUse)
        {
            _hotKey = hotKey;
            _hotkeyString = _hotKey.HotkeyDisplayString; 
            _hotkeyViewModel = hotkeyViewModel;
            _hotkey = new List<Keys>();
            _hotKeyUCHotkeyInUse = hotKeyUCHotkeyInUse;
            InitializeComponent();
            Title = ixrarelProductConfig.ProductName;
            Utilities.SetWindowAccentFromProductConfig(ixrarelProductConfig, this);

			AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(HandlePreviewKeyDown));
            AddHandler(Keyboard.KeyUpEvent, new KeyEventHandler(HandleKeyUp));
        }


        /// <summary>
        /// Any key release completes the combination collected so far. Example: holding Ctrl and
        /// Shift and pressing K gives LControlKey, LShiftKey, K, and releasing K hands over that
        /// list.
        /// </summary>
        void HandleKeyUp(object sender, KeyEventArgs e)
        {
            if (_hotkey.Count > 0)
            {
                // A copy is taken because the working list is cleared at the end of this handler.
                var keyList = new List<Keys>();
                foreach (var key in _hotkey)
                {
                    keyList.Add(key);
                }

                if (_hotkeyViewModel.IsHotkeyInUse(keyList) && _hotKey != new HotKeySet(keyList))
                {
                    // Rejected combination: with _hotKeyToUse null, closing leaves HotKeys empty,
                    // and the display shows the in-use message string.
                    HotKeySetSupported = false;
                    _hotKeyToUse = null;
                    _hotkeyString = _hotKeyUCHotkeyInUse;

                }
                else
                {
                    HotKeySetSupported = true;
                    _hotKeyToUse = new HotKeySet(keyList);
                    _hotkeyString = _hotKeyToUse.HotkeyDisplayString;
                }
                // Raised by hand because the field is assigned directly and the HotkeyString
                // setter raises nothing.
                OnPropertyChanged(nameof(HotkeyString));
                _hotkey.Clear();
            }
        }

        private bool _hotKeySetSupported = true;
        public bool HotKeySetSupported 
        {
            get { return _hotKeySetSupported; }
            set { _hotKeySetSupported = value; OnPropertyChanged(nameof(HotKeySetSupported));}
        }

        /// <summary>
        /// Does nothing when no hotkey was given. Right and left modifiers are both stored as the
        /// left variant, so either Ctrl gives LControlKey. The Contains checks stop key auto-repeat
        /// from adding duplicates.
        /// </summary>
        void HandlePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_hotKey != null)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (!_hotkey.Contains(Keys.LShiftKey))
                        _hotkey.Add(Keys.LShiftKey);
                }
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (!_hotkey.Contains(Keys.LControlKey))
                        _hotkey.Add(Keys.LControlKey);
                }
                if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    if (!_hotkey.Contains(Keys.LMenu))
                        _hotkey.Add(Keys.LMenu);
                }
                if (Keyboard.IsKeyDown(Key.LWin) || Keyboard.IsKeyDown(Key.RWin))
                {
                    if (!_hotkey.Contains(Keys.LWin))
                        _hotkey.Add(Keys.LWin);
                }

                Keys key;
                // A failed parse sets key to 0. Modifier names such as LeftCtrl are not names in
                // Keys, so modifiers come only from the checks above.
                Enum.TryParse(e.Key.ToString(), true, out key);

                if (key == Keys.LWin || key == Keys.RWin)
                    key = Keys.LWin;
                // With Alt held, e.Key is System and the real key is in SystemKey. Example: Alt+K
                // first parses "System" to 0, then parses "K".
                if (key == 0)
                    Enum.TryParse(e.SystemKey.ToString(), true, out key);

                if (key != 0 && !_hotkey.Contains(key))
                    _hotkey.Add(key);
            }
        }

        string _hotkeyString;
        HotKeySet _hotKey;
        HotkeyViewModel _hotkeyViewModel;
        private string _hotKeyUCHotkeyInUse;
        HotKeySet _hotKeyToUse;
        List<Keys> _hotkey;

        /// <summary>
        /// The setter stores the value without raising PropertyChanged.
        /// </summary>
        public string HotkeyString
        {
            get { return _hotkeyString; }
            set
            {
                _hotkeyString = value;

            }
        }
        
        /// <summary>
        /// Returns the live working list, not a copy.
        /// </summary>
        public List<Keys> HotKeys
        {
            get { return _hotkey; }
        }



        /// <summary>
        /// Hides instead of closing, so the caller can still read HotKeys. Without an accepted
        /// combination the list keeps whatever it holds.
        /// </summary>
        void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            if (_hotKeyToUse != null && _hotKeyToUse.HotKeys != null)
            {
                _hotkey = _hotKeyToUse.HotKeys.ToList();
            }
            Hide();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([ViewModelBase.CallerMemberName] string propertyName = null)
        {
            // Copied to a local before the null check, so a handler removed in between is not
            // invoked on null.
            var h = PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
