/*
 * Shows a splash window on its own STA thread with its own dispatcher loop, so it stays responsive
 * while the calling thread is busy. ShowSplashScreen starts that thread and waits briefly until
 * the window exists. ShowWindow and CloseSplashScreenWindow then marshal onto the splash
 * dispatcher. The shared _forceSplashClose flag lets a close requested before the thread runs stop
 * the window from being created.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Ixrarel.Windows.Common.UI;
using Ixrarel.Windows.Logger;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class SplashScreenHelper
    {
        static readonly ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(SplashScreenHelper));

        Rect _parentWindow;
        bool _forceSplashClose;

        private static readonly SplashScreenHelper _instance = new SplashScreenHelper();

        public static SplashScreenHelper Instance
        {
            get
            {
                return _instance;
            }
        }

        public Window SplashScreenWindow { get; private set; }

        public void ShowSplashScreen(Type splashWindowType, Rect parentWindowRect = default(Rect))
        {
            SplashScreenWindowType = splashWindowType;
            _parentWindow = parentWindowRect;

            // Start background thread for splash
            var thread = new Thread(SplashThreadStartingPoint);
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive if the splash is never
            // closed.
            thread.IsBackground = true;
            thread.Start();

            Logger.Debug("Starting waiting for splash construction.");
            // Important: We need to wait for a window to be finished before continuing.
            // Else we will try to update/close window after it has been already closed.
            SpinWait.SpinUntil(() => SplashScreenWindow != null, 3000);
            Logger.Debug("Finished waiting for splash construction.");
        }

        public void CloseSplashScreenWindow()
        {
            // Set before the null check, so a splash thread that has not reached its first line
            // yet returns without creating a window.
            _forceSplashClose = true;
            if (SplashScreenWindow?.Dispatcher == null)
            {
                return;
            }

            try
            {
                if (SplashScreenWindow.Dispatcher.CheckAccess())
                {
                    SplashScreenWindow.Close();
                }
                else
                {
                    SplashScreenWindow.Invoke(() =>
                    {
                        // Inside Invoke, CurrentDispatcher is the splash thread's dispatcher, so
                        // this ends its Dispatcher.Run loop and lets that thread finish.
                        Dispatcher.CurrentDispatcher.InvokeShutdown();
                        SplashScreenWindow.Close();
                    });
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception when closing splash screen", ex);
            }
        }

        public void ShowWindow(bool show)
        {
            // Requires ShowSplashScreen to have created the window, since SplashScreenWindow is
            // otherwise null.
            SplashScreenWindow.Dispatcher.Invoke(new Action(() =>
            {
                if (show)
                {
                    SplashScreenWindow.Show();
                }
                else
                {
                    SplashScreenWindow.Hide();
                }
            }));
        }

        Type SplashScreenWindowType { get; set; }

        void SplashThreadStartingPoint()
        {
            if (_forceSplashClose) return;

            // The type must be a Window with a public parameterless constructor, or the creation
            // or the cast throws.
            SplashScreenWindow = (Window)Activator.CreateInstance(SplashScreenWindowType);
            if (_parentWindow.Height > 0)
            {
                // Centres the window over the parent rect: a parent Top of 100 and Bottom of 700
                // give a centre of 400, so a window 200 high gets Top 300.
                SplashScreenWindow.Top = ((_parentWindow.Top + _parentWindow.Bottom)/2) - (SplashScreenWindow.Height/2);
                SplashScreenWindow.Left = ((_parentWindow.Left + _parentWindow.Right)/2) - (SplashScreenWindow.Width/2);
            }

            // Show window
            SplashScreenWindow.Show();

            // Starts dispatcher message queue
            Dispatcher.Run();
        }
    }
}
