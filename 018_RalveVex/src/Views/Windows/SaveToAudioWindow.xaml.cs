/*
 * Shows the progress of a save-to-audio run that the engine reports through window messages. The
 * constructor creates the native handle before the window is shown, gives it to App.Engine and
 * hooks WndProc, which turns each message into a SaveProgress value or a visibility change.
 * Closing cancels the engine's save and, unless the application is exiting, cancels the close so
 * the same window and handle stay in use.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using RalveVex.Resources;
using Talsatec;

namespace RalveVex.Views.Windows
{
    public partial class SaveToAudioWindow : Window
    {
        /// <summary>
        /// Equal to the Win32 WM_USER value, the start of the range of application-defined
        /// messages.
        /// </summary>
        private const int WM_SAVETOAUDIO = 0x0400;

        public static readonly DependencyProperty SaveProgressProperty =
            DependencyProperty.Register("SaveProgress", typeof(int), typeof(SaveToAudioWindow));

        public int SaveProgress
        {
            get { return (int)GetValue(SaveProgressProperty); }
            set 
            { 
                SetValue(SaveProgressProperty, value);
                // ZeroProgress follows only sets made through this wrapper; a binding or a
                // SetValue call on SaveProgressProperty bypasses it.
                ZeroProgress = (value == 0);
            }
        }

        public static readonly DependencyProperty ZeroProgressProperty =
            DependencyProperty.Register("ZeroProgress", typeof(bool), typeof(SaveToAudioWindow));

        public bool ZeroProgress
        {
            get { return (bool)GetValue(ZeroProgressProperty); }
            set { SetValue(ZeroProgressProperty, value); }
        }

        public IntPtr Handle { get; private set; }

        private HwndSource wndprocSource;

        [DebuggerStepThrough]
        private IntPtr WndProc(IntPtr hWnd,
                                    int msg,
                                    IntPtr wParam,
                                    IntPtr lParam,
                                    ref bool handled)
        {
            if (msg == WM_SAVETOAUDIO)
            {
                // wParam picks the message kind and lParam carries the value; kinds without a case
                // are ignored.
                switch ((Talsatec.ClsInterface.SaveToAudioProgressMessages)wParam.ToInt32())
                {
                    case Talsatec.ClsInterface.SaveToAudioProgressMessages.PROGRESS:
                        {
                            int progress;
                            // lParam is read through its decimal text, so 42 becomes progress 42
                            // and ZeroProgress false. A value outside Int32 fails TryParse, and
                            // the progress stays as it was.
                            if (Int32.TryParse(lParam.ToString(), out progress))
                            {
                                SaveProgress = progress;
                            }
                            break;
                        }
                    case Talsatec.ClsInterface.SaveToAudioProgressMessages.VISIBILITY:
                        {
                            int visible;
                            if (Int32.TryParse(lParam.ToString(), out visible))
                            {
                                // 1 shows the window and any other parsed number hides it; the
                                // toolbar is updated even when parsing fails, using the visibility
                                // already in place.
                                Visibility = (visible == 1 ? Visibility.Visible : Visibility.Hidden);
                            }
                            
                            App.Toolbar.UpdateSaveToAudio(Visibility == Visibility.Hidden);
                            break;
                        }
                }
            }
            // handled is left false, so the message still reaches later hooks and the window's own
            // processing.
            return IntPtr.Zero;
        }

        public SaveToAudioWindow()
        {
            InitializeComponent();
            DoI18n();
            InitWndProc();
        }

        private void DoI18n()
        {
            try
            {
                Title = I18N.SaveToAudio.Title;
                lblProgress.Text = I18N.SaveToAudio.LblProgress_Text;
                btnCancel.Content = I18N.SaveToAudio.BtnCancel_Text;
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void InitWndProc()
        {
            try
            {
                WindowInteropHelper wih = new WindowInteropHelper(this);
                // EnsureHandle creates the native window without showing it, so the engine can
                // send to it while the window is still hidden.
                wih.EnsureHandle();
                Handle = wih.Handle;
                App.Engine.SaveToAudioWindowHandle = Handle;

                wndprocSource = HwndSource.FromHwnd(Handle);
                wndprocSource.AddHook(new HwndSourceHook(WndProc));
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling the close keeps alive the window and the handle given to the engine,
                // ready for the next run, with progress reset to zero.
                App.Engine.CancelSaveToAudio();
                if (!App.IsClosing)
                {
                    App.Toolbar?.UpdateSaveToAudio(true);
                    SaveProgress = 0;
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }
    }
}
