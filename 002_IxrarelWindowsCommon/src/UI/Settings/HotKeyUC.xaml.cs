/*
 * Hotkey settings control. It shows the groups of the resolved HotkeyViewModel and opens
 * SetHotkeyDialog to record a new combination for a clicked set. It also keeps related toggle
 * switches consistent. While the dialog is open, every hotkey item is disabled and change
 * notifications on the item lists are suppressed. Afterwards, each item's earlier Enabled value is
 * restored by name before the recorded keys are applied. The view model's item-list properties are
 * raised again whenever the translation source changes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public partial class HotKeyUC : UserControl
    {
        public HotKeyUC()
        {
            _hotkeyViewModel = SettingsWindow.AppComponentContainer.Resolve<HotkeyViewModel>();   
            _appDictionariesService = SettingsWindow.AppComponentContainer.Resolve<IAppDictionariesService>();
            // The in-use message is taken from the settings window and passed to each dialog.
            _hotKeyUCHotkeyInUse = SettingsWindow.HotKeyUCHotkeyInUse;
            DataContext = _hotkeyViewModel;
            InitializeComponent();

            Common.Localization.TranslationSource.Instance.PropertyChanged += InstanceOnPropertyChanged;
        }

        /// <summary>
        /// Any property change of the translation source, such as a language switch, raises both
        /// item lists again so their localized texts are read anew.
        /// </summary>
        void InstanceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            _hotkeyViewModel.OnPropertyChanged(nameof(_hotkeyViewModel.HotkeyUssageItems));
            _hotkeyViewModel.OnPropertyChanged(nameof(_hotkeyViewModel.KeyModifierItems));
        }

        HotKeySet _currentHotKey;
        readonly HotkeyViewModel _hotkeyViewModel;
        private bool listenHotkeys = false;
        readonly string _hotKeyUCHotkeyInUse;

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var hotKeyGroup = button.DataContext;
            // The clicked button's DataContext is the hotkey set to edit.
            _currentHotKey = hotKeyGroup as HotKeySet;

            // Saved states are keyed by hotkey name across all groups. Names must therefore be
            // unique, or Add throws on the duplicate.
            var enabledHotkeyStates = new System.Collections.Generic.Dictionary<string, bool>();
            foreach (var group in _hotkeyViewModel.Hotkeys)
            {
                group.HotkeyItems.SuppressNotification = true;
                foreach (var hotkey in group.HotkeyItems)
                {
                    enabledHotkeyStates.Add(hotkey.Name, hotkey.Enabled);
                    // Items stay disabled, with notifications suppressed, for as long as the
                    // dialog is open.
                    hotkey.Enabled = false;
                }
            }

            
            
            
            var x = new SetHotkeyDialog(_currentHotKey, _hotkeyViewModel, SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>(), _hotKeyUCHotkeyInUse);
            // ShowDialog blocks until the dialog closes, so the restore loop runs only afterwards.
            x.ShowDialog();

            foreach (var group in _hotkeyViewModel.Hotkeys)
            {
                group.HotkeyItems.SuppressNotification = false;
                foreach (var hotkey in group.HotkeyItems)
                {
                    // The lookup needs every item to keep the same name it had before the dialog
                    // opened.
                    hotkey.Enabled = enabledHotkeyStates[hotkey.Name];
                }
            }


            
            //Oppdaterer hotkey kun dersom vi har satt nye
            if (x.HotKeys.Count > 0 && x.HotKeySetSupported)
            {
                // Both a non-empty key list and a supported set are needed. Otherwise the set
                // keeps its old keys.
                _currentHotKey.UpdateHotkeys(x.HotKeys);
                listenHotkeys = false;
            }
        }
        
        readonly IAppDictionariesService _appDictionariesService;

        /// <summary>
        /// Handles a toggle switch's Checked event. The switch's DataContext identifies the hotkey
        /// set being toggled.
        /// </summary>
        void ToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            var sw = (ToggleSwitch)sender;
            var hotkeySet = ((FrameworkElement)sw).DataContext as HotKeySet;
            if (!_appDictionariesService.AvailableDictionaries.Any())
            {
                //Sørg for at denne er diabled av, ettersom det ikke er tilgjengelige ordlistere
                if (hotkeySet != null && hotkeySet.Name == "HotKeyUC_Dictionary")
                {
                    // The dictionary switch is forced back off when no dictionaries exist.
                    // Processing then continues to the suggestion check below.
                    e.Handled = true;
                    sw.IsChecked = false;
                }
            }

            //Dersom vi deaktiverer suggestions forslaga, deaktiver /aktiver også alle tilhørende hotkeys
            if (hotkeySet != null)
            {
                if (hotkeySet.Name == "HotKeyUC_NextSuggestion" || hotkeySet.Name == "HotKeyUC_PreviousSuggestion" ||
                    hotkeySet.Name == "HotKeyUC_ChoseSuggestion")
                {
                    // Toggling any of the three suggestion hotkeys acts on the suggestion group in
                    // the settings' operation hotkeys. If that group is missing, the handler ends
                    // here.
                    var suggestionhotkeyGroup = _hotkeyViewModel.Settings.OperationHKeys.FirstOrDefault(g =>
                        g.Name == HotKeyGroupType.HkgSuggestion);
                    if (suggestionhotkeyGroup == null)
                    {
                        return;
                    }

                    foreach (var hotKeySet in suggestionhotkeyGroup.HotkeyItems)
                    {
                        // Note the case: hotKeySet is the loop item, and hotkeySet is the toggled
                        // set. Each item in the group therefore takes the toggled set's Enabled
                        // value.
                        hotKeySet.Enabled = hotkeySet.Enabled;
                    }
                }
            }
        }
    }
}
