/*
 * Code-behind for a dialect selection panel that reads its view model from DataContext and opens
 * AddDialectDialog so the user can add dialects.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixrarel.Windows.Common.UI.Controls.Dialogs;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.UI.Controls {
    /// <summary>
    /// Interaction logic for DialectSelectionControl.xaml
    /// </summary>
    public partial class DialectSelectionControl : UserControl {
        public DialectSelectionControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the dialog modally with the host-set product config, the current view model and a
        /// fresh municipality view model; ShowDialog blocks until it closes.
        /// </summary>
        private async void AddDialectButton_Click(object sender, RoutedEventArgs e) {
            var wnd = (MetroWindow)Window.GetWindow(this);
            var dlg = new AddDialectDialog(IxrarelProductConfig, DialectSelectionViewModel, new SelectMunicipalityDialectDialogViewModel());
            dlg.ShowDialog();
        }

        /// <summary>
        /// DataContext must implement IDialectSelectionViewModel, or the cast throws.
        /// </summary>
        private IDialectSelectionViewModel DialectSelectionViewModel => (IDialectSelectionViewModel)this.DataContext;
        public IIxrarelProductConfig IxrarelProductConfig { get; set; }

        /// <summary>
        /// Checking the box with no dialect selected opens the add dialog at once; with dialects
        /// already selected nothing happens.
        /// </summary>
        private void CorrectDialectFailCheckBox_Checked(object sender, RoutedEventArgs routedEventArgs) {
            if (!DialectSelectionViewModel.SelectedDialects.Any()) {
                AddDialectButton_Click(sender, routedEventArgs);
            }
        }
    }
}
