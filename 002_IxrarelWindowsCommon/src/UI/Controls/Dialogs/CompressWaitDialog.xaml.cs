/*
 * A progress window that the user cannot close: it removes the system menu once loaded and cancels
 * every close except one requested through CloseDialog. Callers update the progress value and the
 * message while the work runs, then call CloseDialog to dismiss it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Common.UI.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for CompressWaitDialog.xaml
    /// </summary>
    public partial class CompressWaitDialog
    {
        private bool _bMayClose;

        /// <summary>
        /// When indeterminate is true the bar animates without a value, for work whose progress is
        /// unknown.
        /// </summary>
        public CompressWaitDialog(bool indeterminate = false)
        {
            InitializeComponent();
            ProgressBar.IsIndeterminate = indeterminate;
        }

        public double CurrentValue
        {
            get { return ProgressBar.Value; }
            set
            {
                ProgressBar.Value = value;
            }
        }

        public string Message
        {
            set { MessageLabel.Content = value; }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Clearing WS_SYSMENU from the window style removes the system menu and the title-bar
            // close button; the native handle is read here because it exists once the window is
            // loaded.
            NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE) & ~NativeMethods.WS_SYSMENU);
        }
        public void CloseDialog()
        {
            _bMayClose = true;
            Close();
        }

        /// <summary>
        /// Cancels closes from Alt+F4 or any other source unless CloseDialog set the flag; the flag
        /// is cleared after one allowed close.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_bMayClose)
            {
                e.Cancel = true;
            }
            else
            {
                _bMayClose = false;
            }
        }
    }
}
