/*
 * Code-behind for the user-words tab of the wordlist editor, which works on a
 * WordlistEditorPartialRulesViewModel taken from DataContext. The constructor clears the rule
 * filter, wires the visibility and search-text events, sets the visibility of the replacement
 * column and loads the words. Button and label handlers read the clicked word from the control's
 * Tag and pass it to the view model. Depending on the handler, the word is copied or moved, gets a
 * new replacement, or is used to filter the rules before the view switches to the rules tab.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.Wordlists;
using MahApps.Metro.Controls;
using Label = System.Windows.Controls.Label;
using MuhhahDialog = Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox;

namespace Ixrarel.Windows.Common.UI.Settings
{
   /// <summary>
   /// Interaction logic for UserWordsUC.xaml
   /// </summary>
   public partial class UserWordsUC
   {
      protected override TextBox GetSearchTextBox => SearchTextBox;

      public UserWordsUC()
      {
         InitializeComponent();

         // In the designer there is no view model, so setup stops once the XAML is built.
         if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) return;

         // After InitializeComponent, DataContext is expected to be the view model.
         var model = (WordlistEditorPartialRulesViewModel)DataContext;
         model.SearchTextRuleFilter = string.Empty;

         IsVisibleChanged += OnIsVisibleChanged;
         SearchTextChanged += SearchTextBox_OnTextChanged;
         // Column 1 is collapsed when the view model hides the add-replacement button.
         WordsGrid.Columns[1].Visibility = ((WordlistEditorPartialRulesViewModel)DataContext).IsAddreplacementButtonVisible ? Visibility.Visible : Visibility.Collapsed; 
         model.UpdateWords();
      }

      private async void CopyMove_OnClick(object sender, RoutedEventArgs e)
      {
         var window = (MetroWindow)Window.GetWindow(this);
         var button = (Button) e.Source;
         // The button's Tag carries the word's wrapper, which supplies both the Name used for
         // lookup and the Id used for the transfer.
         var description = (DescriptionWrappers.NameDescriptionWrapper)button.Tag;
         var wordlistsWithoutWord = ((WordlistEditorPartialRulesViewModel)DataContext).GetWordlistsWithoutWord(description.Name);
         // If every wordlist already contains the word there is no target, so an information
         // dialog is shown and nothing is transferred.
         if (!wordlistsWithoutWord.Any())
         {
            var dialog = new MuhhahDialog(((WordlistEditorPartialRulesViewModel)DataContext).IxrarelProductConfig, TranslationSource.Instance["WordlistEditorUC_WordWxistsInAllWordlists"], MessageBoxButton.OK, showNotShowAgain: false, image: MessageBoxImage.Information);
            dialog.Topmost = true;
            dialog.ShowDialog();
            return;
         }
         // The first wordlist that lacks the word is preselected. A null result ends the handler
         // without a transfer.
         var parameters = Controls.Dialogs.MoveCopyWordDialog.Show(((WordlistEditorPartialRulesViewModel)DataContext).IxrarelProductConfig, window, description.Name, wordlistsWithoutWord, wordlistsWithoutWord.First().Id.ToString());
         if (parameters == null) return;

         ((WordlistEditorPartialRulesViewModel)DataContext).TransferWord(parameters.IsCopy, description.Id, parameters.WordlistId);
      }

      /// <summary>
      /// Typed search text is passed with the flag set to true, while NavigateToRoles passes false
      /// with the clicked word; the flag is the only difference between the two calls.
      /// </summary>
      protected override void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
      {
         base.SearchTextBox_OnTextChanged(sender, e);
         ((WordlistEditorPartialRulesViewModel)DataContext).SearchTextBoxChanged(true, GetSearchTextBox.Text);
      }

      /// <summary>
      /// Filters rules by the clicked word, then shows the tab of the same tab control that holds
      /// the rules.
      /// </summary>
      private void NavigateToRoles_OnClick(object sender, RoutedEventArgs e)
      {
         ((WordlistEditorPartialRulesViewModel)DataContext).SearchTextBoxChanged(false, ((Button)sender).Tag.ToString());
         // First throws if no tab in the control holds a UserRulesUC.
         var tabControl = GetTabControl();
         tabControl.SelectedItem = tabControl.Items.OfType<TabItem>().First(tab => tab.Content is UserRulesUC);
      }

      private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
      {
         var window = (MetroWindow)Window.GetWindow(this);
         // The label's Tag holds the word, which is passed to the view model together with the
         // owning window.
         String word = Convert.ToString(((Label)sender).Tag);
         ((WordlistEditorPartialRulesViewModel)this.DataContext).AddNewReplacement(window, word);
      }

      /// <summary>
      /// Runs on every selection change, including changes made from the view model. A null
      /// SelectedItem, meaning the selection was cleared, is ignored.
      /// </summary>
      private void WordsGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Selected item is not always scrolled into view, since there are no direct bindings for that.
         if (this.WordsGrid.SelectedItem != null)
         {
            this.WordsGrid.ScrollIntoView(this.WordsGrid.SelectedItem);
         }
      }
   }
}
