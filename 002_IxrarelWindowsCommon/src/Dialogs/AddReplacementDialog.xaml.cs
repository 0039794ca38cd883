/*
 * Shows a modal window that collects an attribute and a value and returns them as an
 * AttributeValueDescriptionWrapper, or null when the user backs out. The static Show builds the
 * dialog for a given owner and can pre-fill the value box. It then blocks in ShowDialog and reads
 * Result afterwards. The key and button handlers set Result before closing: Enter and OK store the
 * current text, while Escape and Cancel clear it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers;
using Ixrarel.Windows.Common.Localization;

namespace Ixrarel.Windows.Common.Dialogs
{
    /// <summary>
    /// Interaction logic for AddReplacementDialog.xaml
    /// </summary>
    public partial class AddReplacementDialog : MetroWindow
    {
        public string Attribute { get { return attributeTB.Text; } set { attributeTB.Text = value; } }
        public string Value { get { return valueTB.Text; } set { valueTB.Text = value; } }
        public AttributeValueDescriptionWrapper Result { get; set; }

        internal AddReplacementDialog(IIxrarelProductConfig ixrarelProductConfig, Window window)
        {
            InitializeComponent();
            // Setting the owner keeps the dialog above the calling window.
            Owner = window;

            Title = ixrarelProductConfig.ProductName;
            Utilities.SetWindowAccentFromProductConfig(ixrarelProductConfig, this);
        }

        /// <summary>
        /// The handlers are attached here, after the XAML has loaded, so that attributeTB and the
        /// two buttons already exist.
        /// </summary>
        protected override void OnInitialized(EventArgs e2)
        {
            base.OnInitialized(e2);
            Focus();
            attributeTB.Focus();

            KeyDown += (sender, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    Result = null;
                    Close();
                }
                // The handler sits on the window's KeyDown, so pressing Enter in either text box
                // accepts the dialog.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    SetResult(Attribute, Value);
                    Close();
                }
            };

            btn_ok_Pronounciation.Click += (sender, e) =>
            {
                SetResult(Attribute, Value);
                e.Handled = true;
                Close();
            };
            btn_cancel_Pronounciation.Click += (sender, e) =>
            {
                Result = null;
                e.Handled = true;
                Close();
            };
        }


        void SetResult(string attribute, string value)
        {
            // The first constructor argument is always 0 here.
            Result = new AttributeValueDescriptionWrapper(0, attribute, value);
        }

        public static AttributeValueDescriptionWrapper Show(IIxrarelProductConfig ixrarelProductConfig, Window window, string word = "")
        {

            var addDialog = new AddReplacementDialog(ixrarelProductConfig, window);
            // A null or empty word leaves the value box as the XAML defines it.
            if (!String.IsNullOrEmpty(word))
                addDialog.Value = word;
            addDialog.ShowDialog();

            // This is still null if the window closed without OK or Enter, for example through
            // Escape, Cancel or the title-bar close button.
            return addDialog.Result;
        }
    }
}
