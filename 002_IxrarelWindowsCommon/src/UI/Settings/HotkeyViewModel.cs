/*
 * Exposes the hotkey groups held in the hotkey settings to a settings view and keeps the two in
 * step. The constructor sorts each group's items by the application routine's order table and
 * copies the groups into an observable collection. It then subscribes to each group's item
 * collection, so any item change writes the whole group list back to settings. A change on
 * TranslationSource reloads the groups and refreshes every binding. Choosing a select-suggestion
 * type first checks that type's generated key sets against the assigned hotkeys and, if they
 * clash, asks the user before clearing the clashing ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class HotkeyViewModel : INotifyPropertyChanged
    {
        private IHotKeysSettings _seySettings;
        private ObservableCollection<HotkeyGroup> _hotkeys = new ObservableCollection<HotkeyGroup>();

        private ILicensingHelper _licensingHelper;
        private IApplicationRoutine _appContainer;

        private IIxrarelProductConfig _ixrarelProductConfig;

        public HotkeyViewModel(IApplicationRoutine appContainer, IHotKeysSettings settings,
            ILicensingHelper licensingHelper, IIxrarelProductConfig config)
        {
            _licensingHelper = licensingHelper;
            _appContainer = appContainer;
            _ixrarelProductConfig = config;
            TranslationSource.Instance.PropertyChanged += Instance_PropertyChanged;

            _seySettings = settings;
            foreach (HotkeyGroup hotkeyGroup in settings.OperationHKeys)
            {
                
                // Items are sorted by the position GetOrderPosition returns; any set whose name is
                // missing from HotKeyOrders gets position 0.
                hotkeyGroup.HotkeyItems.Sort(item => GetOrderPosition<HotKeySet>(item));
                
                _hotkeys.Add(hotkeyGroup);
            }

            //subscription
            foreach (HotkeyGroup hg in _hotkeys)
            {
                // Subscription runs only after every group is added, one handler per group's item
                // collection, so the additions above raise nothing here.
                hg.HotkeyItems.CollectionChanged += HotkeyItems_CollectionChanged;
            }
        }

        private int GetOrderPosition<TKey>(HotKeySet hotKeySet)
        {

            // The lookup is by the set's Name, so two sets with the same name share one position.
            if (_appContainer.HotKeyOrders.TryGetValue(hotKeySet.Name, out int orderPossition))
            {
                return orderPossition;
            }

            return 0;
        }


        /// <summary>
        /// True unless the product name, lower-cased, contains "textpilot"; for example "TextPilot
        /// Pro" gives false.
        /// </summary>
        public bool IsLingX => !_licensingHelper.ProductName.ToLower().Contains("textpilot");

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _hotkeys.Clear();
            foreach (HotkeyGroup hotkeyGroup in _seySettings.OperationHKeys)
            {
                _hotkeys.Add(hotkeyGroup);
            }

            // An empty property name tells WPF bindings that every property of this object may
            // have changed.
            OnPropertyChanged(string.Empty);
        }

        public SelectSuggestionOptions ActiveSelectSuggestionType
        {
            get => _seySettings.ActiveSelectSuggestionType;
            set
            {
                // The value is stored and announced only when validation passes; if the user
                // declines the dialog, settings keep the old type and no notification is raised.
                if (ValidateAndUpdateHotheys(_ixrarelProductConfig, value))
                {
                    _seySettings.ActiveSelectSuggestionType = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when no generated select-suggestion key set equals an assigned hotkey, or
        /// when the user agrees to free the clashing ones; returns false when the user declines.
        /// Keys are compared after sorting by their integer value, so {A, Control} matches
        /// {Control, A}, while a repeated key makes the sequences differ.
        /// </summary>
        public bool ValidateAndUpdateHotheys(
            IIxrarelProductConfig ixrarelProductConfig,
            SelectSuggestionOptions combokeys = SelectSuggestionOptions.DontUse,
            KeyModifiers keyModifiers = KeyModifiers.ModifierNone)
        {
            bool isHotkeyInUse = false;
            List<HotKeySet> selectedKeys =
                AppHotkeysMethodsHolder.InitializeSelectSuggestionHKeys(combokeys, keyModifiers);


            foreach (var selectHotKeySet in selectedKeys)
            {
                foreach (HotkeyGroup hg in _hotkeys)
                {
                    foreach (HotKeySet hotKeySet in hg.HotkeyItems)
                    {

                        if (hotKeySet.HotKeys.OrderBy(x => (int)x)
                            .SequenceEqual(selectHotKeySet.HotKeys.OrderBy(x => (int)x)))
                        {
                            isHotkeyInUse = true;
                            // This break leaves only the innermost loop; the outer loops keep
                            // running, but the flag stays true.
                            break;
                        }
                    }
                }
            }

            if (isHotkeyInUse)
            {
                if (MessageDialogWithCheckbox.Show(TranslationSource.Instance["HotKeyUC_ValidationMessageLable"],
                        ixrarelProductConfig,
                        MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    foreach (var selectHotKeySet in selectedKeys)
                    {
                        foreach (HotkeyGroup hg in _hotkeys)
                        {
                            foreach (HotKeySet hotKeySet in hg.HotkeyItems)
                            {

                                if (hotKeySet.HotKeys.OrderBy(x => (int)x).SequenceEqual(selectHotKeySet
                                        .HotKeys.OrderBy(x => (int)x)))
                                {
                                    // A clashing set is emptied and disabled but stays in its
                                    // group, so it still shows in the view.
                                    hotKeySet.UpdateHotkeys(new List<Keys>());
                                    hotKeySet.Enabled = false;
                                }
                            }
                        }
                    }

                    return true;
                }

                return false;
            }

            // Reached only when no clash was found, so this always returns true.
            return !isHotkeyInUse;
        }

        public IHotKeysSettings Settings => _seySettings;

        private void HotkeyItems_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The settings list is replaced by a new list that holds the same group objects in
            // display order.
            _seySettings.OperationHKeys.Clear();
            List<HotkeyGroup> hotkeysGroup = new List<HotkeyGroup>();
            foreach (HotkeyGroup hg in _hotkeys)
            {
                hotkeysGroup.Add(hg);
            }

            _seySettings.OperationHKeys = hotkeysGroup;
        }

        public ObservableCollection<HotkeyGroup> Hotkeys => _hotkeys;

        public ObservableCollection<EnumWrapper> HotkeyUssageItems
        {
            get
            {
                // A new collection is built on each read, listing every SelectSuggestionOptions
                // value except Didgits.
                return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SelectSuggestionOptions))
                    .Where(e => (SelectSuggestionOptions) e.RealEnum != SelectSuggestionOptions.Didgits));
            }
        }

        public ObservableCollection<EnumWrapper> KeyModifierItems =>
            EnumWrapper.GetObservableCollection(typeof(KeyModifiers));

        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reports whether a candidate combination equals any assigned hotkey, using the same
        /// order-insensitive comparison as above. When a select-suggestion type is active, it also
        /// checks that type's generated sets, built with no modifier.
        /// </summary>
        public bool IsHotkeyInUse(List<Keys> tmpHotKeySets)
        {
            bool exists = false;

            foreach (HotkeyGroup hg in Hotkeys)
            {
                foreach (HotKeySet hotKeySet in hg.HotkeyItems)
                {
                    if (hotKeySet.HotKeys.OrderBy(x => (int) x).SequenceEqual(tmpHotKeySets.OrderBy(x => (int) x)))
                    {
                        exists = true;
                        break;
                    }
                }
            }
            if (Settings.ActiveSelectSuggestionType != SelectSuggestionOptions.DontUse)
            {
                List<HotKeySet> hotKeySets = AppHotkeysMethodsHolder.InitializeSelectSuggestionHKeys(_seySettings.ActiveSelectSuggestionType, KeyModifiers.ModifierNone);

                foreach (var hotKeySet in hotKeySets)
                {
                    if (hotKeySet.HotKeys.OrderBy(x => (int) x).SequenceEqual(tmpHotKeySets.OrderBy(x => (int) x)))
                    {
                        exists = true;
                        break;
                    }
                }
            }


            return exists;
        }
    }
}
