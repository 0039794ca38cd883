/*
 * A named, numbered list entry whose check state notifies bound views: every assignment to
 * IsChecked raises PropertyChanged, even when the value is unchanged, while Id and Name raise no
 * notification.
 */
using System.ComponentModel;

namespace TX_Text_Control_Words
{
    internal class CheckedListItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string Name { get; set; }
        private bool _bIsChecked;
        public bool IsChecked
        {
            get { return _bIsChecked; }
            set
            {
                _bIsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        protected virtual void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
