/*
 * Shows a window where the user picks a county and municipality dialect combination, using the
 * supplied dialog view model as its data context. Pressing OK with a selection closes the window
 * and appends that choice to the shared dialect selection list.
 */
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows;

namespace Ixrarel.Windows.Common.UI.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for AddDialectDialog.xaml
    /// </summary>
    public partial class AddDialectDialog : MetroWindow
    {
        private readonly SelectMunicipalityDialectDialogViewModel _addDialectViewModel;

        private readonly IDialectSelectionViewModel _dialectSelectionViewModel;

        public AddDialectDialog(IIxrarelProductConfig config, IDialectSelectionViewModel dialectSelectionViewModel, SelectMunicipalityDialectDialogViewModel addDialectViewModel)
        {
            Title = config.ProductName;
            Utilities.SetWindowAccentFromProductConfig(config, this);

            DataContext = _addDialectViewModel = addDialectViewModel;
            _dialectSelectionViewModel = dialectSelectionViewModel;

            InitializeComponent();
            Utilities.SetWindowAccentFromProductConfig(config, this);
        }

        private void AddDialectDialogOkButton_Click(object sender, RoutedEventArgs e)
        {
            CountyMunicipalityDialect selectedCombination = _addDialectViewModel.SelectedCombination;

            // With no selection, OK does nothing and the window stays open.
            if (selectedCombination != null)
            {
                // Add the dialect if it has not already been added.
                Close();
                // Equality comes from the combination's Equals, so an equal entry already in the
                // list is not added a second time.
                if (!_dialectSelectionViewModel.SelectedDialects.Any(c => c.Equals(selectedCombination)))
                {
                    _dialectSelectionViewModel.SelectedDialects.Add(selectedCombination);
                }
            }
        }
    }
}
