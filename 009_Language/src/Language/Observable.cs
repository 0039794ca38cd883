/*
 * Wraps a single value and raises PropertyChanged named "Value" on every set, even when the value
 * does not change, so listeners such as a settings writer run on each assignment.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Language
{
    public class Observable<T> : INotifyPropertyChanged
    {
        private T value;

        public Observable()
        {
        }

        public Observable(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Lets the wrapper stand in for a T directly. It reads the field without raising any
        /// event.
        /// </summary>
        public static implicit operator T(Observable<T> val)
        {
            return val.value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string status)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }
}
