/*
 * Word list editor panel that holds a user-words control and a user-rules control. Both controls
 * share one search text, and the view model's add-word-list command is run with a name the user
 * types into a dialog. The constructor sets the view model, selects the first active word list
 * before the XAML loads, and shows the rules tab only when replacements are enabled. The owning
 * MetroWindow is handed to the view model each time visibility changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Localization;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Interaction logic for WordlistEditorPartialRulesUC.xaml
    /// </summary>
    public partial class WordlistEditorPartialRulesUC : UserControl
    {
        public System.Windows.Thickness FilterButtonsMargin
        {
            get
            {
                // The margin is -3 when the OS version name contains the substring "10" anywhere,
                // and 0 otherwise.
                if (!SystemInfoHelper.GetOSVersionName().Contains("10"))
                    return new System.Windows.Thickness(0);
                else
                    return new System.Windows.Thickness(-3);
            }
        }

        public WordlistEditorPartialRulesUC()
        {
            var viewModel = SettingsWindow.AppComponentContainer.Resolve<WordlistEditorPartialRulesViewModel>();
            DataContext = viewModel;

            IsVisibleChanged += OnIsVisibleChanged;

            // The first active list is chosen before InitializeComponent, so bindings start with
            // it; with no active lists, WordlistId is left unchanged.
            if (((WordlistEditorPartialRulesViewModel)DataContext).ActiveWordLists.Count > 0)
            {
                ((WordlistEditorPartialRulesViewModel)DataContext).WordlistId = ((WordlistEditorPartialRulesViewModel)DataContext).ActiveWordLists[0].Id;
            }

            InitializeComponent();

            UserRulesTab.Visibility = ((WordlistEditorPartialRulesViewModel)DataContext).ReplacementsEnabled ? Visibility.Visible : Visibility.Collapsed;

            // Both search boxes feed one handler, which copies the text typed in one box into the
            // other.
            UserWordsUc.SearchTextChanged += this.SearchTextBox_OnTextChanged;
            UserRulesUc.SearchTextChanged += this.SearchTextBox_OnTextChanged;
        }

        /// <summary>
        /// Set while one box's text is being copied into the other, so the TextChanged raised by
        /// that copy returns at once instead of copying back.
        /// </summary>
        private bool _isUpdateSearchText;

        private void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isUpdateSearchText)
                return;

            _isUpdateSearchText = true;

            if (Equals(e.Source, UserWordsUc.SearchTextBox))
                UserRulesUc.SearchTextBox.Text = UserWordsUc.SearchTextBox.Text;
            else
                UserWordsUc.SearchTextBox.Text = UserRulesUc.SearchTextBox.Text;

            _isUpdateSearchText = false;

            ((WordlistEditorPartialRulesViewModel)DataContext).SearchTextBoxChanged(null, UserWordsUc.SearchTextBox.Text);
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ((WordlistEditorPartialRulesViewModel)DataContext).MainWindow = ((MetroWindow)Window.GetWindow(this));
        }

        private void AddWordListButton_Click(object sender, RoutedEventArgs e)
        {
            AddNew(TranslationSource.Instance["WordlistEditorUC_AddWordList_Title"], TranslationSource.Instance["WordlistEditorUC_AddWordList_Message"], sender);
        }

        /// <summary>
        /// Shows a text input dialog over the owning window. A null result means the user cancelled
        /// and nothing happens; any other text becomes the clicked button's CommandParameter and
        /// runs the command stored in its Tag.
        /// </summary>
        private async void AddNew(string title, string message, object sender)
        {
            var result = await DialogManager.ShowInputAsync(((MetroWindow)Window.GetWindow(this)), title, message,
                new MetroDialogSettings
                {
                    AffirmativeButtonText = TranslationSource.Instance["Button_Ok"],
                    NegativeButtonText = TranslationSource.Instance["ReplacementTab_CancelButton"]
                });

            if (result == null)
                return;

            // An empty entry opens the same dialog again, and this repeats until the user enters
            // text or cancels.
            if (String.IsNullOrEmpty(result))
            {
                AddNew(title, message, sender);
                return;
            }

            (sender as Button).CommandParameter = result;
            ExecuteCommand(sender, null);
        }

        protected void ExecuteCommand(object sender, RoutedEventArgs e)
        {
            var source = sender as Button;
            // The command is read from the button's Tag, not its Command property; if the sender
            // is not a button or the Tag is not an ICommand, nothing runs.
            var command = source?.Tag as ICommand;
            if (command != null)
                command.Execute(source.CommandParameter);
        }
    }
}
