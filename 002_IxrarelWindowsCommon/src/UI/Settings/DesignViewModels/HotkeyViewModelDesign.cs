/*
 * A design-time version of the hotkey settings model. At construction it loads the default hotkey
 * groups, using the hotkey orders of the IApplicationRoutine resolved from the application
 * container, and subscribes to changes in each group's item list. Validation and in-use checks
 * return fixed answers. The option lists for the suggestion type and modifier key are built from
 * enum values on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autofac;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings.DesignViewModels
{
    public class HotkeyViewModelDesign : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to function-key selection.
        /// </summary>
        public SelectSuggestionOptions ActiveSelectSuggestionType { get; set; } = SelectSuggestionOptions.Fkeys;
        private ObservableCollection<HotkeyGroup> _hotkeys = new ObservableCollection<HotkeyGroup>();

        public HotkeyViewModelDesign()
        {
            TranslationSource.Instance.PropertyChanged += Instance_PropertyChanged;

            // Needs BaseApplication.AppComponentContainer to be built and able to resolve
            // IApplicationRoutine, or Autofac throws here.
            foreach (var appHotkeySet in AppHotkeysMethodsHolder.GetDefaultHotkeys(BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>().HotKeyOrders, false))
            {
                _hotkeys.Add(appHotkeySet);
            }

            // Subscribing happens after all groups are added, so it covers every default group.
            foreach (var hotkeyGroup in _hotkeys)
            {
                hotkeyGroup.HotkeyItems.CollectionChanged += HotkeyItems_CollectionChanged;
            }
        }

        public bool IsLingX => true;

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        public bool ValidateAndUpdateHotheys(IIxrarelProductConfig ixrarelProductConfig, SelectSuggestionOptions combokeys = SelectSuggestionOptions.DontUse, KeyModifiers keyModifiers = KeyModifiers.ModifierNone)
        {
            return true;
        }

        private void HotkeyItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            var tmpHotKeySets = new List<HotkeyGroup>();

            foreach (var hotKeySet in _hotkeys)
            {
                tmpHotKeySets.Add(hotKeySet);
            }
        }

        public ObservableCollection<HotkeyGroup> Hotkeys => _hotkeys;

        public ObservableCollection<EnumWrapper> HotkeyUssageItems
        {
            get
            {
                // Every SelectSuggestionOptions value except Didgits is offered.
                var activeHotkeys = EnumWrapper.GetItems(typeof(SelectSuggestionOptions)).Where(e => (SelectSuggestionOptions)e.RealEnum != SelectSuggestionOptions.Didgits);
                return new ObservableCollection<EnumWrapper>(activeHotkeys);
            }
        }

        /// <summary>
        /// A new collection is built on every read.
        /// </summary>
        public ObservableCollection<EnumWrapper> KeyModifierItems => EnumWrapper.GetObservableCollection(typeof(KeyModifiers));

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// No key combination is ever reported as taken.
        /// </summary>
        public bool IsHotkeyInUse(List<Keys> tmpHotKeySets)
        {
            return false;
        }
    }
}
