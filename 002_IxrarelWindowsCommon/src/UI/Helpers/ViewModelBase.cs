using System;
using System.ComponentModel;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    /// <summary>
    /// Base of the view models: property change notification and a display name.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected ViewModelBase()
        {
            InitializeCommands();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string DisplayName { get; protected set; }

        /// <summary>
        /// Derived view models create their commands here; called from the constructor.
        /// </summary>
        protected virtual void InitializeCommands()
        {
        }

        [NotifyPropertyChangedInvocator]
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Marks a parameter that receives the calling member's name.
        /// </summary>
        [AttributeUsage(AttributeTargets.Parameter)]
        public sealed class CallerMemberNameAttribute : Attribute
        {
        }
    }

    /// <summary>
    /// Marks a method that raises PropertyChanged for the property named by its argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }

    public static class WindowExtensions
    {
        /// <summary>
        /// Runs the action on the window's dispatcher thread.
        /// </summary>
        public static void Invoke(this System.Windows.Window window, Action action)
        {
            window.Dispatcher.Invoke(action);
        }
    }
}
