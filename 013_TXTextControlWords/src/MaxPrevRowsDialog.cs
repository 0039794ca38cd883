/*
 * Modal dialog that edits the maximum row count for the merge preview, stored in the application
 * settings.
 */
using System.Windows;

using TX_Text_Control_Words.Properties;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// This class represents a window for getting the nMaxPrevRows setting.
    /// </summary>
    public partial class MaxPrevRowsDialog
    {
        #region Private Constructor\Methods

        /// <summary>
        /// Private constructor.
        /// </summary>
        private MaxPrevRowsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses the owner's flow direction. On OK, it writes the spinner value into
        /// Settings.Default.MergePreviewMaxRows and returns that value; on cancel it returns 0 and
        /// leaves the setting unchanged.
        /// </summary>
        internal static int Show(Window owner)
        {
            var dlg = new MaxPrevRowsDialog {FlowDirection = owner.FlowDirection, Owner = owner};
            if (dlg.ShowDialog() == true)
            {
                var max = (int) dlg._spinnerMax.Value;
                Settings.Default.MergePreviewMaxRows = max;
                return max;
            }

            return 0;
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The spinner starts from the stored setting each time the window loads.
            _spinnerMax.Value = (int) Settings.Default.MergePreviewMaxRows;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
