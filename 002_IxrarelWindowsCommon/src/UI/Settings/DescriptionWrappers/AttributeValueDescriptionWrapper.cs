/*
 * Wraps an attribute/value rule pair for editing in the UI. The setters raise PropertyChanged, and
 * GetCombinedList turns rule records into wrappers that already have the caller's change handler
 * attached. Through that handler, edits made in the grid reach the owning view model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers
{
    public class AttributeValueDescriptionWrapper : INotifyPropertyChanged
    {
        private string _attribute;
        private string _value;

        public string Attribute
        {
            get { return _attribute; }
            set
            {
                _attribute = value;
                OnPropertyChanged("Attribute");
            }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public int Id { get; set; }
        /// <summary>
        /// An Id of 0 marks a blank entry row rather than a stored rule.
        /// </summary>
        public bool IsNotEmpty => Id != 0;

        public AttributeValueDescriptionWrapper(int id, string attribute, string value)
        {
            Id = id;
            // The fields are written directly, so constructing the object raises no
            // PropertyChanged.
            _attribute = attribute;
            _value = value;
        }

        public static ObservableCollection<AttributeValueDescriptionWrapper> GetCombinedList(IEnumerable<UserRuleExt> items, PropertyChangedEventHandler itemPropertyChangedEventHandler)
        {
            var displayingList = new List<AttributeValueDescriptionWrapper>();
            foreach (var item in items)
            {
                var ds = new AttributeValueDescriptionWrapper(item.Id, item.Attribute, item.Value);
                // The handler is attached before the item is returned, so every later Attribute or
                // Value edit is reported to the caller.
                ds.PropertyChanged += itemPropertyChangedEventHandler;
                displayingList.Add(ds);
            }
            return new ObservableCollection<AttributeValueDescriptionWrapper>(displayingList);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is public so that code outside the class, such as the add-rule control, can
        /// re-raise notifications after clearing fields.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = this.PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
