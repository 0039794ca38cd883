/*
 * Shows a modal prompt with a header, a message and one answer text box. Show makes the dialog
 * topmost and owned by the given window, then blocks in ShowDialog. Afterwards it passes the typed
 * text back through the out parameter and returns the outcome as the result. Only the OK path
 * stores text, so after Cancel inputResult is null.
 */
using System.Windows;
using Ixrarel.Windows.Logger;
using MahApps.Metro.Controls;
using Ixrarel.Windows.Common.Helpers;

namespace Ixrarel.Windows.Common.Dialogs
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : MetroWindow
    {
        private readonly IIxrarelProductConfig _ixrarelProductConfig;
        string Message { get { return tbMessage.Text; } set { tbMessage.Text = value; } }
        string Header { get { return tbHeader.Text; } set { tbHeader.Text = value; } }

        private static readonly ILogger _trace = Logger.Logger.Current.Get(typeof(InputDialog));
        public string ResultInput { get; private set; }
        public MessageBoxResult Result { get; set; }
        public bool LinkClicked { get; set; }

        public InputDialog(IIxrarelProductConfig ixrarelProductConfig, string header, string message)
        {
            _ixrarelProductConfig = ixrarelProductConfig;
            InitializeComponent();
            tbMessage.Text = message;
            Title = ixrarelProductConfig.ProductName;
            Header = header;
            Message = message;
            Utilities.SetWindowAccentFromProductConfig(_ixrarelProductConfig, this);
            // Focus is deferred to Loaded so that the answer box gets the keyboard focus once the
            // window is actually shown.
            Loaded += new RoutedEventHandler(InputDialog_Loaded);
        }

        void InputDialog_Loaded(object sender, RoutedEventArgs e)
        {
            answerTB.Focus();
        }

        /// <summary>
        /// If the window is closed without either button, Result keeps its default,
        /// MessageBoxResult.None, and inputResult is null.
        /// </summary>
        public static MessageBoxResult Show(Window topmostForm,
            string message, string header, IIxrarelProductConfig ixrarelProductConfig, out string inputResult)
        {
            var md = new InputDialog(ixrarelProductConfig, header, message) { Owner = topmostForm, Topmost = true };
            md.ShowDialog();
            inputResult = md.ResultInput;
            return md.Result;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // The text is captured only here, at the moment OK is pressed.
            ResultInput = answerTB.Text;
            Result = MessageBoxResult.OK;
            Close();
        }
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            Close();
        }




    }
}
