/*
 * Diagnostic panel for the spell checker. Each button clears the result list, runs one query using
 * the word box and, where used, the left-context box, and lists each result with its lookup type
 * under a header line. The service is resolved once in the constructor from
 * SettingsWindow.AppComponentContainer, so a SettingsWindow must have been constructed before this
 * control.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Ixrarel.Windows.Common.Spellcheck;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Interaction logic for SpellerTesterPanelUC.xaml
    /// </summary>
    public partial class SpellerTesterPanelUC : UserControl
    {
        private IAppSpellerService _appSpellerService;
        public SpellerTesterPanelUC()
        {
            _appSpellerService  = SettingsWindow.AppComponentContainer.Resolve<IAppSpellerService>();

            InitializeComponent();
        }

        private void PredictButton_Click(Object sender, RoutedEventArgs e)
        {
            SpellerResultsListBox.Items.Clear();
            // Predictions come from the active provider's GetPredictions and are read through its
            // SuggestionList.
            var suggestions = _appSpellerService.ActiveSpellCheckProvider.GetPredictions(WordTextBox.Text, LeftContextTextBox.Text).SuggestionList;
            SpellerResultsListBox.Items.Add("--- Predictions:");
            foreach (var suggestion in suggestions)
            {
                SpellerResultsListBox.Items.Add($"{suggestion.Text}\t\t[{suggestion.LookUpType}]");
            }
        }

        private void SuggestButton_Click(Object sender, RoutedEventArgs e)
        {
            SpellerResultsListBox.Items.Clear();

            var suggestions = _appSpellerService.ActiveSpellCheckProvider.GetSuggestions(WordTextBox.Text, LeftContextTextBox.Text);
            SpellerResultsListBox.Items.Add("--- Original suggestions:");
            foreach (var suggestion in suggestions)
            {
                SpellerResultsListBox.Items.Add($"{suggestion.Text}\t\t[{suggestion.LookUpType}]");
            }

            // The second block lists the service's own suggestions, with null passed as the middle
            // argument, so the two lists can be compared.
            SpellerResultsListBox.Items.Add("--- TP suggestions (replacements+upercase fix):");
            var suggestionswithreplacements = _appSpellerService.GetSuggestionsWithReplacements(WordTextBox.Text, null, LeftContextTextBox.Text);
            foreach (var suggestion in suggestionswithreplacements)
            {
                SpellerResultsListBox.Items.Add($"{suggestion.Text}\t\t[{suggestion.LookUpType}]");
            }
        }

        private void VerifyButton_Click(Object sender, RoutedEventArgs e)
        {
            SpellerResultsListBox.Items.Clear();


            SpellerResultsListBox.Items.Add($"Verify/Check: ");
                // Only the word box goes to Check; the line shows how many items it returns, not
                // the items themselves.
                SpellerResultsListBox.Items.Add($"Errors count: " + _appSpellerService.ActiveSpellCheckProvider.Check(WordTextBox.Text).Count());
        }
    }
}
