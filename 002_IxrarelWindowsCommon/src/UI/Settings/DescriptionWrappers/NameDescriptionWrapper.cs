/*
 * Wraps a word list or boosted word as an id and a name for the settings grids, and derives
 * display state from its optional Replacements collection. The label, visibility, item array and
 * brush properties each re-check Replacements on every read. Replacements itself raises no change
 * notification, so bound views only refresh those values when something else triggers it. The
 * GetCombinedList overloads build wrappers from either source type and attach the caller's handler
 * to each one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers
{
    public class NameDescriptionWrapper : INotifyPropertyChanged
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Throws if Name is null.
        /// </summary>
        public string UppercaseName => Name.ToUpper();

        public int Id { get; set; }
        public bool CanDelete => CanEdit(this);
        public bool IsNotEmpty => Id != 0;

        public string ReplacementsLabel
        {
            get
            {
                // The watermark text appears only when Replacements exists but is empty. A null
                // collection yields an empty string here, while LabelVisible still returns
                // Visible.
                if (Replacements?.Any() == false)
                    return TranslationSource.Instance["WordlistEditorUC_WordAndRulesGrid_RuleWotermark"];
                return string.Empty;
            }
        }

        public Visibility LabelVisible
        {
            get
            {
                // A null or empty collection shows the label. ItemsVisible is exactly the
                // opposite, so only one of the two is ever visible.
                if (Replacements?.Any() != true)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public Visibility ItemsVisible
        {
            get
            {
                if (Replacements?.Any() != true)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public AttributeValueDescriptionWrapper[] ReplacementsItems
        {
            get
            {
                if (Replacements?.Any() != true)
                    return new AttributeValueDescriptionWrapper[0];
                // Fresh wrappers are built on every read. Each one takes this item's Id, not the
                // replacement's own Id, and has no change handler attached, so edits to them are
                // not reported back.
                return Replacements.Select(i => new AttributeValueDescriptionWrapper(Id, i.Attribute, i.Value)).ToArray();
            }
        }

        public SolidColorBrush ItemTextBrush
        {
            get
            {
                // The accent brush marks items with no replacements. Items that have at least one
                // replacement use GrayBrush1.
                return (SolidColorBrush)(Replacements?.Any() != true ? Application.Current.FindResource("AccentColorBrush") : Application.Current.FindResource("GrayBrush1"));
            }
        }

        public ObservableCollection<AttributeValueDescriptionWrapper> Replacements { get; set; }

        public NameDescriptionWrapper(int id, string name)
        {
            Id = id;
            _name = name;
        }

        /// <summary>
        /// Each word list supplies its Id and Name. Replacements is left unset, so the derived
        /// properties treat these items as having none.
        /// </summary>
        public static ObservableCollection<NameDescriptionWrapper> GetCombinedList(IEnumerable<WordList> items, PropertyChangedEventHandler itemPropertyChangedEventHandler)
        {
            var displayingList = new List<NameDescriptionWrapper>();
            foreach (var item in items)
            {
                var ds = new NameDescriptionWrapper(item.Id, item.Name);
                ds.PropertyChanged += itemPropertyChangedEventHandler;
                displayingList.Add(ds);
            }
            return new ObservableCollection<NameDescriptionWrapper>(displayingList);
        }

        /// <summary>
        /// A boosted word supplies its Word as the name.
        /// </summary>
        public static ObservableCollection<NameDescriptionWrapper> GetCombinedList(IEnumerable<BoostedWordEx> items, PropertyChangedEventHandler itemPropertyChangedEventHandler)
        {
            var displayingList = new List<NameDescriptionWrapper>();
            foreach (var item in items)
            {
                var ds = new NameDescriptionWrapper(item.Id, item.Word);
                ds.PropertyChanged += itemPropertyChangedEventHandler;
                displayingList.Add(ds);
            }
            return new ObservableCollection<NameDescriptionWrapper>(displayingList);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// CanDelete delegates here. For example, Id 5 gives true, while Id 0 or 1 gives false. A
        /// null item throws NullReferenceException.
        /// </summary>
        public static bool CanEdit(NameDescriptionWrapper item)
        {
            //0 = No wordlist, 1 = Abbreviation wordlist
            return item.Id != 0 && item.Id != 1;
        }
    }
}
