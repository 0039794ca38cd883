using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// Created lazily on first use of Disabled and then shared.
        /// </summary>
        static DelegateCommand disabledCommand;

        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;
        /// <summary>
        /// Handlers are held only through weak references. A handler with no other strong reference
        /// can be collected and then stops receiving events.
        /// </summary>
        List<WeakReference> weakHandlers;
        bool isEnabled = true;
        bool raiseCanExecuteChangedPending;

        #endregion

        #region Public Properties / Indexers

        /// <summary>
        /// Gets / sets a value indicating whether 
        /// this command is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // Raises CanExecuteChanged only on a real change of value.
                if (value != isEnabled)
                {
                    isEnabled = value;
                    RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets a DelegateCommand which does nothing and is disabled.
        /// </summary>
        public static DelegateCommand Disabled
        {
            get
            {
                if (disabledCommand == null)
                {
                    disabledCommand = new DelegateCommand(() => { })
                        { IsEnabled = false };
                }

                return disabledCommand;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of 
        /// <see cref="DelegateCommand" />.
        /// </summary>
        /// <param name="execute">
        /// The method which will be invoked when 
        /// this command is executed.  If this is 
        /// null an ArgumentNullException will be thrown.
        /// </param>
        public DelegateCommand(Action execute)
            : this(execute, null)
        { }

        /// <summary>
        /// Initializes a new instance of 
        /// <see cref="DelegateCommand" />.
        /// </summary>
        /// <param name="execute">
        /// The method which will be invoked when 
        /// this command is executed.  If this is 
        /// null an ArgumentNullException will be thrown.
        /// </param>
        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        { }

        /// <summary>
        /// Initializes a new instance of 
        /// <see cref="DelegateCommand" />.
        /// </summary>
        /// <param name="execute">
        /// The method which will be invoked when 
        /// this command is executed.  If this is 
        /// null an ArgumentNullException will be thrown.
        /// </param>
        /// <param name="canExecute">
        /// Returns whether or not this command can 
        /// currently be executed.  If this is null,
        /// this command can always be executed.
        /// </param>
        public DelegateCommand(Action execute, Func<bool> canExecute)
            : this(execute != null ? p => execute() : (Action<object>)null,
                canExecute != null ? p => canExecute() : (Func<object, bool>)null)
        { }

        /// <summary>
        /// Initializes a new instance of 
        /// <see cref="DelegateCommand" />.
        /// </summary>
        /// <param name="execute">
        /// The method which will be invoked when 
        /// this command is executed.  If this is 
        /// null an ArgumentNullException will be thrown.
        /// </param>
        /// <param name="canExecute">
        /// Returns whether or not this command can 
        /// currently be executed.  If this is null,
        /// this command can always be executed.
        /// </param>
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Returns whether or not this command can 
        /// be executed.
        /// </summary>
        /// <param name="parameter">
        /// A parameter passed along to the CanExecute
        /// delegate supplied to this command.
        /// </param>
        /// <returns>
        /// True if this command can currently be 
        /// executed, otherwise false.
        /// </returns>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // When a canExecute delegate is given, IsEnabled is ignored.
            return canExecute == null ?
                isEnabled : canExecute(parameter);
        }

        /// <summary>
        /// Returns whether or not this command can 
        /// currently be executed.
        /// </summary>
        public bool CanExecute()
        {
            return CanExecute(null);
        }

        /// <summary>
        /// Executes the delegate passed into this 
        /// command's constructor.
        /// </summary>
        [DebuggerStepThrough]
        public void Execute(object parameter)
        {
            // Calling Execute while disabled throws instead of doing nothing; use TryExecute to
            // skip quietly.
            if (!CanExecute(parameter))
            {
                throw new InvalidOperationException(
                    "The command cannot be executed because " +
                    "CanExecute returned false.");
            }

            execute(parameter);
        }


        /// <summary>
        /// Executes the delegate passed into this 
        /// command's constructor.
        /// </summary>
        public void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// Executes the delegate passed into this 
        /// command's constructor if <see cref="CanExecute" />
        /// returns true.
        /// </summary>
        /// <param name="parameter">
        /// The object passed into the Execute and 
        /// CanExecute methods.</param>
        public bool TryExecute(object parameter)
        {
            // The canExecute delegate is evaluated twice here: once here and once inside Execute.
            if (CanExecute(parameter))
            {
                Execute(parameter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes the delegate passed into this 
        /// command's constructor if <see cref="CanExecute" />
        /// returns true.
        /// </summary>
        public bool TryExecute()
        {
            return TryExecute(null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged" /> 
        /// event immediately.
        /// </summary>
        [DebuggerStepThrough]
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Queues the <see cref="CanExecuteChanged" />
        /// event to be raised on the current 
        /// thread's dispatcher, if the event has not 
        /// already been queued.
        /// </summary>
        [DebuggerStepThrough]
        public void RaiseCanExecuteChangedAsync()
        {
            // Repeated calls before the queued raise runs collapse into one event. It runs on the
            // calling thread's dispatcher at Loaded priority.
            if (!raiseCanExecuteChangedPending)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action<EventArgs>(OnCanExecuteChanged),
                    DispatcherPriority.Loaded, EventArgs.Empty);

                raiseCanExecuteChangedPending = true;
            }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Raises the
        /// <see cref="CanExecuteChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// The <see cref="EventArgs"/> supplied to the
        /// <see cref="CanExecuteChanged"/> event.
        /// </param>
        [DebuggerStepThrough]
        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            // Cleared first so a handler can queue a new asynchronous raise.
            raiseCanExecuteChangedPending = false;
            PurgeWeakHandlers();

            if (weakHandlers == null)
            {
                return;
            }

            // Iterates a snapshot so handlers can subscribe or unsubscribe during the raise.
            foreach (var weakRef in weakHandlers.ToArray())
            {
                var eh = weakRef.Target as EventHandler;
                if (eh != null)
                {
                    eh(this, e);
                }
            }
        }

        /// <summary>
        /// Fired when the result of <see cref="CanExecute" />
        /// may have changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Adding the same handler twice stores two entries, and it is then called twice
                // per raise.
                if (weakHandlers == null)
                {
                    weakHandlers = new List<WeakReference>(
                        new[] { new WeakReference(value) });
                }
                else
                {
                    weakHandlers.Add(new WeakReference(value));
                }
            }
            remove
            {
                if (weakHandlers == null)
                {
                    return;
                }

                for (var i = weakHandlers.Count - 1; i >= 0; i--)
                {
                    var handler = weakHandlers[i].Target as EventHandler;
                    // Removes every entry for this handler, including duplicates, plus any
                    // collected handlers.
                    if (handler == null || handler == value)
                    {
                        // Clean up old handlers
                        weakHandlers.RemoveAt(i);
                    }
                }
            }
        }

        #endregion

        #region Private Helpers

        [DebuggerStepThrough]
        private void PurgeWeakHandlers()
        {
            if (weakHandlers == null)
            {
                return;
            }

            for (var i = weakHandlers.Count - 1; i >= 0; i--)
            {
                if (!weakHandlers[i].IsAlive)
                {
                    weakHandlers.RemoveAt(i);
                }
            }

            if (weakHandlers.Count == 0)
            {
                // Reset to null when empty; the next add creates a new list.
                weakHandlers = null;
            }
        }

        #endregion
    }
}
