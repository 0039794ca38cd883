/*
 * Adds the word typed in the box to the partial-rules wordlist view model, either through the add
 * button or the Return key, then resets the search filter and the box for the next entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public partial class AddRowControl : UserControl
    {
        public AddRowControl() => InitializeComponent();

        private void AddWordButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Empty text adds nothing. Whitespace-only text is still passed on.
            if (string.IsNullOrEmpty(NewWordTextBox.Text))
            {
                return;
            }

            // The view model is resolved from the settings window's shared container on every
            // click.
            var viewModel = SettingsWindow.AppComponentContainer.Resolve<WordlistEditorPartialRulesViewModel>();
            viewModel.AddWord(NewWordTextBox.Text);
            viewModel.SearchTextWordFilter = string.Empty;
            NewWordTextBox.Text = string.Empty;
            NewWordTextBox.Focus();
        }

        private void NewWordTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AddWordButton_OnClick(sender, e);
            }
        }
    }
}
