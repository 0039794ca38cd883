/*
 * Supplies the view model behind a tree of field nodes, plus small event-argument types. Each node
 * holds a display name, an icon, an arbitrary mail-merge object, an observable child collection
 * and an optional parent link. Property changes raise PropertyChanged so a bound tree view can
 * refresh. Expanding a node also expands every ancestor up to the root. FieldChangedEventArgs
 * carries a MergeField, and the generic EventArgs<T> and ReadOnlyEventArgs<T> wrap one value each.
 * The CreateArgs extensions build those generic wrappers for a handler of the matching type.
 */
using System;
using TXTextControl.DocumentServer.Fields;
using System.ComponentModel;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace TX_Text_Control_Words
{
    internal class FieldNavTreeItemViewModel : INotifyPropertyChanged
    {
        private string _name;
        private ImageSource _iconSource;
        private object _mailMergeItem;
        private ObservableCollection<FieldNavTreeItemViewModel> _items;
        private bool _isSelected;
        private bool _isExpanded;

        /// <summary>
        /// Children starts as an empty collection rather than null. The flags are set through their
        /// fields, so they raise no notifications. The constructor does not add this node to the
        /// parent's Children, so callers must do that themselves.
        /// </summary>
        public FieldNavTreeItemViewModel(string name, object mailMergeItem, ImageSource iconSource, FieldNavTreeItemViewModel parent)
        {
            this.Name = name;
            this.IconSource = iconSource;
            this.MailMergeItem = mailMergeItem;

            this.Children = new ObservableCollection<FieldNavTreeItemViewModel>();

            _isSelected = false;
            _isExpanded = false;

            this.Parent = parent;
        }

        /// <summary>
        /// Builds a root node whose Parent is null, so upward expansion stops here.
        /// </summary>
        public FieldNavTreeItemViewModel(string name, object mailMergeItem, ImageSource iconSource)
            : this(name, mailMergeItem, iconSource, null)
        { }
        public string Name
        {
            get { return _name; }
            set
            {
                // A notification is raised only when the name actually changes, so assigning the
                // same name stays silent.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The parent is fixed at construction and cannot be reassigned later.
        /// </summary>
        public FieldNavTreeItemViewModel Parent
        {
            get;
            private set;
        }

        public ImageSource IconSource
        {
            get
            {
                return _iconSource;
            }
            set
            {
                // Unlike Name, this setter notifies on every assignment, even when the value is
                // unchanged.
                _iconSource = value;
                OnPropertyChanged("IconSource");
            }
        }

        public object MailMergeItem
        {
            get
            {
                return _mailMergeItem;
            }
            set
            {
                _mailMergeItem = value;
                OnPropertyChanged("MailMergeItem");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
                // This check runs even when the value did not change, and it recurses upward. For
                // example, expanding a grandchild sets its parent to expanded, which then sets the
                // root. Each of those raises a notification only if it was collapsed. Collapsing a
                // node does not propagate to its ancestors.
                if (_isExpanded && Parent != null)
                    Parent.IsExpanded = true;
            }
        }

        public ObservableCollection<FieldNavTreeItemViewModel> Children
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                // Replacing the whole collection notifies bindings, which then switch to the new
                // collection.
                OnPropertyChanged("Children");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers attached, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, e);
            }
        }
    }

    /// <summary>
    /// The field can only be supplied through the constructor.
    /// </summary>
    public class FieldChangedEventArgs : System.EventArgs // wrap event data into a single class, which can be extended as needed
    {
        public MergeField Field
        {
            get;
            private set;
        }

        public FieldChangedEventArgs(MergeField field)
        {
            this.Field = field;
        }
    }

    // A read-only version of EventArgs (only getter available, can only be set with constructor)
    public class ReadOnlyEventArgs<T> : EventArgs
    {
        public T Parameter { get; private set; }
        public ReadOnlyEventArgs(T input)
        {
            Parameter = input;
        }
    }

    // A simple container class that derives from EventArgs
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Unlike ReadOnlyEventArgs&lt;T&gt;, this Parameter has a public setter, so a handler may
        /// replace the value after the args are created.
        /// </summary>
        public T Parameter { get; set; }
        public EventArgs(T input)
        {
            Parameter = input;
        }
    }

    public static class EventHandlerExtensions
    {
        // Extension method for EventArgs
        public static EventArgs<T> CreateArgs<T>(this EventHandler<EventArgs<T>> handler, T argument)
        {
            // The handler's type only fixes T, and the handler is never invoked. Because this is
            // an extension method, it can be called on a null handler.
            return new EventArgs<T>(argument);
        }

        // Extension method for read-only version of EventArgs
        public static ReadOnlyEventArgs<T> CreateArgs<T>(this EventHandler<ReadOnlyEventArgs<T>> handler, T argument) {
            // Picks this overload when the handler expects ReadOnlyEventArgs<T>, so the result's
            // Parameter cannot be changed afterwards.
            return new ReadOnlyEventArgs<T>(argument);
        }
    }
}
