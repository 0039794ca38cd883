/*
 * Code-behind for the value entry control, which adds a replacement rule. It reads the attribute
 * and value from whichever of two DataContext types is present and passes them to
 * ICommonReplacementsHelper. On success it clears the inputs, resets the rule filter and reloads
 * the rule list. Pressing Enter in the value box runs the same path as the button.
 */
using System.Windows;
using System.Windows.Input;
using Autofac;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers;

namespace Ixrarel.Windows.Common.UI.Settings.Templates
{
    /// <summary>
    /// Interaction logic for AddValueControl.xaml
    /// </summary>
    public partial class AddValueControl
    {
		public AddValueControl()
		{
			InitializeComponent();
		}

        #region UserControl Buttons

        private void AddRuleButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Stays 0 when the context is an AttributeValueDescriptionWrapper, because only the
            // rules view model carries a word list id.
            int wordlistId = 0;
            string attribute;
            string value;
            if (DataContext is AttributeValueDescriptionWrapper)
            {
                var d = DataContext as AttributeValueDescriptionWrapper;
                value = d.Value;
                attribute = d.Attribute;
            }
            else
            {
                // Any DataContext other than these two types leaves d null, and the next line
                // throws.
                var d = DataContext as WordlistEditorPartialRulesViewModel;
                value = d.Value;
                attribute = d.Attribute;
                wordlistId = d.WordlistId;
            }
            // Both fields are required; if either is empty, nothing happens.
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(attribute))
                return;

            // Only an OK result continues, so a refused or failed add leaves the typed text in
            // place.
            if (SettingsWindow.AppComponentContainer.Resolve<ICommonReplacementsHelper>()
                    .AddReplacement(attribute, value, wordlistId) !=MessageBoxResult.OK)
                return;

            if (DataContext is AttributeValueDescriptionWrapper)
            {
                var d = DataContext as AttributeValueDescriptionWrapper;
                d.Attribute = string.Empty;
                d.Value = string.Empty;
                // The setters of the wrapper already raise these events, so here they fire a
                // second time.
                d.OnPropertyChanged("Attribute");
                d.OnPropertyChanged("Value");
            }
            else
            {
                var d = DataContext as WordlistEditorPartialRulesViewModel;
                d.Attribute = string.Empty;
                d.Value = string.Empty;
                d.OnPropertyChanged("Attribute");
                d.OnPropertyChanged("Value");
            }

            var viewModel = SettingsWindow.AppComponentContainer.Resolve<WordlistEditorPartialRulesViewModel>();
            // Clearing the filter before UpdateRules lets the newly added rule appear in the
            // reloaded list.
            viewModel.SearchTextRuleFilter = string.Empty;
            viewModel.UpdateRules();

            ValueTextBox.Focus();
            // After focusing the value box, moving to the previous element in tab order sends the
            // caret back for the next entry.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }

        #endregion

        #region UserControl KeyDown

        private void ValueTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The KeyEventArgs are passed on as the click handler's RoutedEventArgs. The key
                // event is not marked handled here.
                AddRuleButton_OnClick(sender, e);
            }
        }

        #endregion
    }
}
