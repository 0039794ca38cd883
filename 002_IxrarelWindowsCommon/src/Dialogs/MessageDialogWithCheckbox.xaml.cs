/*
 * Shows a themed modal message box with an optional icon, a button set, a settings link and a "do
 * not show this again" checkbox. The constructor fills in the text, title and accent from the
 * product config. It then picks the icon, and only after that the button panel, because the button
 * layout reads the checkbox visibility set just before it. The static Show overloads are the entry
 * points. The full overload can skip the dialog when the user opted out earlier; otherwise it
 * parents the dialog to a tiny topmost helper window and returns the Result written by the click
 * handlers. The shorter overloads go through AppDispatcher when called off an STA thread, so
 * AppDispatcher must be set before then.
 */
using Ixrarel.Windows.Logger;
using MahApps.Metro.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using Ixrarel.WindowsAPI;
using Ixrarel.Windows.Common.Helpers;
using System.Windows.Navigation;

namespace Ixrarel.Windows.Common.Dialogs
{
    public partial class MessageDialogWithCheckbox : MetroWindow
    {
        private readonly IIxrarelProductConfig _ixrarelProductConfig;
        private static readonly ILogger _trace = Logger.Logger.Current.Get(typeof(MessageDialogWithCheckbox));

        /// <summary>
        /// An indeterminate (null) checkbox state counts as unchecked, the same as false.
        /// </summary>
        public bool DoNotShowThisAgainChecked => doNotShowThisAgain.IsChecked ?? false;
        /// <summary>
        /// Stays at its default None unless a button handler sets it, for example when the settings
        /// link is clicked or the window is closed from its title bar.
        /// </summary>
        public MessageBoxResult Result { get; set; }
        public bool LinkClicked { get; set; }
        /// <summary>
        /// Must be assigned before a Show overload is called from a non-STA thread, because those
        /// overloads invoke through it.
        /// </summary>
        public static Dispatcher AppDispatcher { get; set; }

        public MessageDialogWithCheckbox(IIxrarelProductConfig ixrarelProductConfig, string message, MessageBoxButton buttons = MessageBoxButton.OK,
            bool settingsLinkVisible = false, bool showNotShowAgain = false, MessageBoxImage image = MessageBoxImage.Asterisk)
        {
            _ixrarelProductConfig = ixrarelProductConfig;
            InitializeComponent();
            tbMessage.Text = message;
            Title = ixrarelProductConfig.ProductName;
            Utilities.SetWindowAccentFromProductConfig(_ixrarelProductConfig, this);
            SetImage(image);

            // Hidden rather than Collapsed, so the link still reserves its layout space when not
            // shown.
            if (settingsLinkVisible)
                Link.Visibility = Visibility.Visible;
            else
                Link.Visibility = Visibility.Hidden;

            // The checkbox is only ever hidden here; otherwise it keeps the visibility the markup
            // gives it.
            if (!showNotShowAgain)
                doNotShowThisAgain.Visibility = Visibility.Hidden;

            // Must run after the checkbox visibility is decided, because the YesNo layout depends
            // on it.
            SetButtons(buttons);
        }

        void SetImage(MessageBoxImage image)
        {
            // Only three image kinds get an icon; Warning and Error share values with Exclamation
            // and Stop, so they land in those cases. Asterisk, None and every other value hide the
            // icon and let the message span both grid columns.
            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    SetBitmapSource(SystemIcons.Warning.ToBitmap());
                    Img.Visibility = Visibility.Visible;
                    MessageContentWrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                case MessageBoxImage.Question:
                    SetBitmapSource(SystemIcons.Question.ToBitmap());
                    Img.Visibility = Visibility.Visible;
                    MessageContentWrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                case MessageBoxImage.Stop:
                    SetBitmapSource(SystemIcons.Error.ToBitmap());
                    Img.Visibility = Visibility.Visible;
                    MessageContentWrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                default:
                    Img.Visibility = Visibility.Hidden;
                    Grid.SetColumnSpan(MessageContentWrapPanel, 2);
                    break;
            }
        }


        /// <summary>
        /// Converts a GDI+ bitmap to a WPF image source through a GDI bitmap handle. The finally
        /// block always deletes that handle, whether or not the conversion succeeds, and a
        /// Win32Exception leaves Img.Source unchanged.
        /// </summary>
        public void SetBitmapSource(Bitmap source)
        {
            var imazeSourcePtr = source.GetHbitmap();
            try
            {
                Img.Source =
                    Imaging.CreateBitmapSourceFromHBitmap(imazeSourcePtr,
                        IntPtr.Zero, Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Win32Exception)
            {
            }
            finally
            {
                NativeMethods.DeleteObject(imazeSourcePtr);
            }
        }

        void SetButtons(MessageBoxButton buttons)
        {
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    BtnOkPanel.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.OKCancel:
                    BtnOkCancelPanel.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNo:
                    // When the checkbox shows, the message is pushed left and the Yes/No buttons
                    // right.
                    if (doNotShowThisAgain.Visibility == Visibility.Visible)
                    {
                        this.MessageContentWrapPanel.HorizontalAlignment = HorizontalAlignment.Left;
                        this.YesNoButtonsPanel.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                    YesNoButtonsPanel.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNoCancel:
                    YesNoCancelButtonsPanel.Visibility = Visibility.Visible;
                    break;
            }
        }



        public static MessageBoxResult Show(string message, IIxrarelProductConfig ixrarelProductConfig, MessageBoxButton buttons, MessageBoxResult? defaultBoxResult, ref bool notShowConfirmationAgain, MessageBoxImage image)
        {
            // A remembered opt-out only short-circuits when there is a default answer to return.
            // For example, true together with Yes returns Yes without showing any window.
            if (notShowConfirmationAgain && defaultBoxResult != null)
                return defaultBoxResult.Value;

            // A 1x1 helper window is shown, focused and made topmost so it can own the dialog; its
            // position comes from the virtual screen bounds, and it is closed once the dialog
            // returns.
            var notificationWindow = new Window { Width = 1, Height = 1, WindowStartupLocation = WindowStartupLocation.Manual };
            var size = System.Windows.Forms.SystemInformation.VirtualScreen;
            notificationWindow.Left = size.Bottom + 10;
            notificationWindow.Top = size.Right + 10;
            notificationWindow.Show();
            notificationWindow.Focus();
            notificationWindow.Topmost = true;
            // The checkbox appears only when a default answer exists, because only then can a
            // later opt-out be honoured.
            var md = new MessageDialogWithCheckbox(ixrarelProductConfig, message, buttons, false, defaultBoxResult != null, MessageBoxImage.Asterisk) { Owner = notificationWindow, Topmost = true };
            md.ShowDialog();
            // Written back through ref so the caller can store the opt-out and pass it in on the
            // next call.
            notShowConfirmationAgain = md.DoNotShowThisAgainChecked;
            notificationWindow.Close();

            return md.Result;
        }

        public static MessageBoxResult Show(string message, IIxrarelProductConfig ixrarelProductConfig, MessageBoxButton buttons,
            MessageBoxImage image = MessageBoxImage.Asterisk)
        {
            // Passing null as the default means the checkbox stays hidden and no opt-out is ever
            // applied.
            Boolean notShow = false;
            var result = MessageBoxResult.None;

            // WPF windows need an STA thread, so any other thread hands the work to the
            // application dispatcher and waits for it synchronously.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                // Not on an STA thread: show the dialog through the application dispatcher.
                AppDispatcher.Invoke(() => result = Show(message, ixrarelProductConfig, buttons, null, ref notShow, image));
                return result;
            }
            return Show(message, ixrarelProductConfig, buttons, null, ref notShow, image);
        }


        /// <summary>
        /// Shortcut for an OK-only dialog with the Asterisk image, using the same STA check as the
        /// overload above.
        /// </summary>
        public static MessageBoxResult Show(string message, IIxrarelProductConfig ixrarelProductConfig)
        {
            Boolean notShow = false;
            var result = MessageBoxResult.None;
            var buttons = MessageBoxButton.OK;
            var image = MessageBoxImage.Asterisk;
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                // Not on an STA thread: show the dialog through the application dispatcher.
                AppDispatcher.Invoke(() => Show(message, ixrarelProductConfig, buttons, null, ref notShow, image));
                return result;
            }
            return Show(message, ixrarelProductConfig, buttons, null, ref notShow, image);
        }

        /// <summary>
        /// Each button handler closes the dialog and records its matching result, which Show reads
        /// after ShowDialog returns.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Result = MessageBoxResult.OK;
        }
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Result = MessageBoxResult.Yes;
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Result = MessageBoxResult.No;
        }

        /// <summary>
        /// Records that the link was clicked but leaves Result unset, so Show returns None in this
        /// case.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Close();
            LinkClicked = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Result = MessageBoxResult.Cancel;
        }
    }
}
