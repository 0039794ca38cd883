/*
 * Extension and static helpers that run a delegate on a dispatcher's thread. When the caller
 * already owns the dispatcher, the delegate runs inline; otherwise Dispatcher.Invoke runs it
 * synchronously, and the caller blocks until it finishes. Every overload logs a thrown exception
 * and rethrows it, so callers still see the failure. The Window action overload logs at debug
 * level; the others log at error level with the delegate's method name. The static overloads use
 * the application's dispatcher, and the Action overload has a fallback for when no Application
 * exists.
 */
using Ixrarel.Windows.Logger;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public static class Invoker
    {
        /// <summary>
        /// A single logger is shared by every overload, and it is created when the class is first
        /// used.
        /// </summary>
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(Invoker));

        public static void InvokeWithCheckAccess(this Window window, Action func)
        {
            try
            {
                // CheckAccess is true only on the thread that owns the window's dispatcher, and
                // that is where the delegate may touch the window.
                if (window.Dispatcher.CheckAccess())
                {
                    func();
                }
                else
                {
                    window.Dispatcher.Invoke(func);
                }
            }
            catch (Exception e)
            {
                Logger.Debug(e);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }

        }

        public static void InvokeWithCheckAccess(this Control control, Action func)
        {
            try
            {
                if (control.Dispatcher.CheckAccess())
                {
                    func();
                }
                else
                {
                    control.Dispatcher.Invoke(func);
                }
            }
            catch (Exception e)
            {

                Logger.Error($"Failed invoke of { func.Method.Name} ", e);
                throw;
            }

        }


        public static void InvokeWithCheckAccess(this UserControl control, Action func)
        {
            try
            {
                if (control.Dispatcher.CheckAccess())
                {
                    func();
                }
                else
                {
                    control.Dispatcher.Invoke(func);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Failed invoke of { func.Method.Name} ", e);
                throw;
            }

        }

        
        public static T InvokeWithCheckAccess<T>(this Window window, Func<T> func)
        {
            try
            {
                
                if (window.Dispatcher.CheckAccess())
                {
                    return func();
                }
                else
                {

                    // Dispatcher.Invoke returns the delegate's result to the calling thread once
                    // the UI thread has run it.
                    return window.Dispatcher.Invoke(func);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Failed invoke of { func.Method.Name} ", e);
                throw;
            }

        }

        public static T InvokeWithCheckAccess<T>(Func<T> func)
        {
            try
            {

                if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    return func();
                }
                else
                {

                    return System.Windows.Application.Current.Dispatcher.Invoke(func);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Failed invoke of { func.Method.Name} ", e);
                throw;
            }

        }

        public static void InvokeWithCheckAccess(Action action)
        {
            try
            {
                // Without an Application, Dispatcher.CurrentDispatcher returns the calling
                // thread's own dispatcher, creating one if needed. CheckAccess is then true, so
                // the action runs inline.
                var dispatcher = Application.Current != null
                    ? Application.Current.Dispatcher
                    : System.Windows.Threading.Dispatcher.CurrentDispatcher;
                if (dispatcher.CheckAccess())
                {
                    action();
                }
                else
                {
                    dispatcher.Invoke(action);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Failed invoke of { action.Method.Name} ", e);
                throw;
            }

        }


    }
}
