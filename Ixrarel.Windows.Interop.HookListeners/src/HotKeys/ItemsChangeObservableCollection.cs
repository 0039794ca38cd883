using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixrarel.Windows.Interop.HookListeners.HotKeys
{
    /// <summary>
    /// An observable collection that also reports a change (Reset) when a property of one of its
    /// items changes. Notifications can be suppressed for a batch of edits.
    /// </summary>
    public class ItemsChangeObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        private bool suppressNotification;

        public ItemsChangeObservableCollection()
        {
        }

        public ItemsChangeObservableCollection(IEnumerable<T> items) : base(items)
        {
            foreach (var item in this)
                Attach(item);
        }

        /// <summary>
        /// While true no change is reported; setting it back to false reports one Reset.
        /// </summary>
        public bool SuppressNotification
        {
            get { return suppressNotification; }
            set
            {
                suppressNotification = value;
                if (!value)
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Orders the items by the key, in place, with one Reset.
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            var sorted = Items.OrderBy(keySelector).ToList();
            Items.Clear();
            foreach (var item in sorted)
                Items.Add(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, T item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                Detach(item);
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!suppressNotification)
                base.OnCollectionChanged(e);
        }

        private void Attach(T item)
        {
            if (item != null)
                item.PropertyChanged += ItemPropertyChanged;
        }

        private void Detach(T item)
        {
            if (item != null)
                item.PropertyChanged -= ItemPropertyChanged;
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
