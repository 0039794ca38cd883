/*
 * User control listing user rules in a grid whose DataContext is a
 * WordlistEditorPartialRulesViewModel. Outside the designer, the constructor clears the search
 * filter, wires visibility and search-text handlers and loads the rules. Search text and the
 * hosting window are then forwarded to the view model as they change. A per-row button copies or
 * moves a rule into another wordlist chosen in a dialog, and editing is refused on empty rows.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Controls.Dialogs;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public partial class UserRulesUC : UserWordsRulesUserControl
    {
        protected override TextBox GetSearchTextBox { get { return SearchTextBox; } }

        public UserRulesUC()
        {
            InitializeComponent();
            // The designer check keeps view-model work out of design mode. At run time,
            // DataContext must already hold the view model after InitializeComponent, or the cast
            // throws.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                var wordlistEditorPartialRulesViewModel = ((WordlistEditorPartialRulesViewModel) DataContext);
                wordlistEditorPartialRulesViewModel.SearchTextRuleFilter = string.Empty;
                IsVisibleChanged += this.OnIsVisibleChanged;
                this.SearchTextChanged += this.SearchTextBox_OnTextChanged;
                wordlistEditorPartialRulesViewModel.UpdateRules();
            }
        }

        private async void CopyMove_OnClick(Object sender, RoutedEventArgs e)
        {
            var mainWindow = (MetroWindow) Window.GetWindow(this);
            // The clicked button's Tag carries the row's wrapper, whose Value selects which
            // wordlists are offered.
            var attributeValueDescriptionWrapper = (AttributeValueDescriptionWrapper) (((Button) e.Source).Tag);

            var wordlists = ((WordlistEditorPartialRulesViewModel) DataContext).GetWordlistsWithoutWord(
                attributeValueDescriptionWrapper.Value);

            // With no wordlist lacking the value there is nowhere to copy or move to, so a topmost
            // message is shown and nothing changes.
            if (!wordlists.Any())
            {
                Window dialog = new MessageDialogWithCheckbox(((WordlistEditorPartialRulesViewModel) DataContext).IxrarelProductConfig, 
                    TranslationSource.Instance["WordlistEditorUC_WordWxistsInAllWordlists"], MessageBoxButton.OK,
                    false, false, MessageBoxImage.Asterisk);

                dialog.Topmost = true;
                dialog.ShowDialog();
                return;
            }

            // The dialog text joins attribute and value, so attribute a and value b give a->b. The
            // first offered wordlist's Id is the default choice.
            var data = MoveCopyWordDialog.Show(
                ((WordlistEditorPartialRulesViewModel) DataContext).IxrarelProductConfig,
                mainWindow, attributeValueDescriptionWrapper.Attribute + "->" +
                            attributeValueDescriptionWrapper.Value,
                wordlists, wordlists.First().Id.ToString());

            // A null result ends the handler without any transfer.
            if (data == null)
            {
                return;
            }

            ((WordlistEditorPartialRulesViewModel) DataContext).TransferRule(data.IsCopy,
                attributeValueDescriptionWrapper.Id, data.WordlistId);
        }

        private void RulesGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Scrolls so the selected rule is visible; a cleared selection is ignored.
            if (RulesGrid.SelectedItem != null)
            {
                RulesGrid.ScrollIntoView(RulesGrid.SelectedItem);
            }
        }

        protected override void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The base handler runs first, then the current text goes to the view model's filter
            // with false as its first argument.
            base.SearchTextBox_OnTextChanged(sender, e);
            ((WordlistEditorPartialRulesViewModel) DataContext).SearchTextBoxChanged(false, GetSearchTextBox.Text);
        }

        /// <summary>
        /// Refreshes the view model's MainWindow on every visibility change, so it refers to the
        /// window currently hosting the control. A host that is not a MetroWindow makes the cast
        /// throw.
        /// </summary>
        protected void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((WordlistEditorPartialRulesViewModel) DataContext).MainWindow = ((MetroWindow) Window.GetWindow(this));
        }
    
        private void RulesGrid_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Rows whose wrapper is empty cannot enter edit mode.
            if (!((AttributeValueDescriptionWrapper)e.Row.DataContext).IsNotEmpty)
            {
                e.Cancel = true;
                return;
            }
            
        }
    }
}
