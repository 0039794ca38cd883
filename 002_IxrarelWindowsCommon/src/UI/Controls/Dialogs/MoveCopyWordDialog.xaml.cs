/*
 * A modal dialog that asks where to copy or move a word. Show builds the caption, fills and
 * preselects the word-list selector, blocks in ShowDialog and returns the choice. Copy, Move and
 * Enter each store a SelectWordlistDialogData and close the window; closing any other way leaves
 * Result null.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Wordlists;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.UI.Controls.Dialogs
{
    /// <summary>
    /// Result of the dialog; its setters are internal, so only this assembly fills it in.
    /// </summary>
    public class SelectWordlistDialogData {
        public bool IsCopy { get; internal set; }
        public int WordlistId { get; internal set; }
    }

    /// <summary>
    /// Interaction logic for MoveCopyWordDialog.xaml
    /// </summary>
    public partial class MoveCopyWordDialog: MetroWindow {
        public string SelectedValue {
            // Convert.ToString turns a null selection into an empty string.
            get { return System.Convert.ToString(Wordlist.SelectedValue); }
            set { Wordlist.SelectedValue = value; }
        }

        public SelectWordlistDialogData Result { get; set; }

        internal MoveCopyWordDialog(IIxrarelProductConfig ixrarelProductConfig, Window owner) {
            InitializeComponent();
            // Owner ties the dialog to the calling window; the title and accent come from the
            // product config.
            Owner = owner;
            Title = ixrarelProductConfig.ProductName;
            Utilities.SetWindowAccentFromProductConfig(ixrarelProductConfig, this);
        }

        protected override void OnInitialized(System.EventArgs e2) {
            base.OnInitialized(e2);
            Focus();
            // Focus goes to the list so the keyboard works on it straight away.
            Wordlist.Focus();

            KeyDown += (sender, e) => {
                // Enter acts like the Copy button.
                if (e.Key == Key.Return) {
                    SetResult(true, SelectedValue);
                    Close();
                }
            };

            CopyButton.Click +=
                (sender, e) => {
                    SetResult(true, SelectedValue);
                    // Marks the click handled so it does not bubble further.
                    e.Handled = true;
                    Close();
                };

            MoveButton.Click +=
                (sender, e) => {
                    SetResult(false, SelectedValue);
                    e.Handled = true;
                    Close();
                };
        }

        private void SetResult(bool isCopy, string wordlistID) {
            // The selected value must be an integer string; anything else, including the empty
            // string of no selection, makes int.Parse throw FormatException.
            Result = new SelectWordlistDialogData() { IsCopy = isCopy, WordlistId = int.Parse(wordlistID) };
        }

        public ObservableCollection<WordList> ItemsSource {
            set {
                Wordlist.ItemsSource = value;
            }
        }

        public static SelectWordlistDialogData Show(IIxrarelProductConfig ixrarelProductConfig, Window window, string word, WordList[] source, string value) {
                var dialog = new MoveCopyWordDialog(ixrarelProductConfig, window);
                dialog.CaptionBlock.Inlines.Add(new Run(TranslationSource.Instance["WordlistEditorUC_CopyMove_Alert1"]));
                // The word sits between the two localized text parts, bold in the GrayBrush1
                // resource with a space on each side.
                dialog.CaptionBlock.Inlines.Add(new Run(" " + word + ' ') { Foreground = (Brush)dialog.FindResource("GrayBrush1"), FontWeight = FontWeights.Bold });
                dialog.CaptionBlock.Inlines.Add(new Run(TranslationSource.Instance["WordlistEditorUC_CopyMove_Alert2"]));
                dialog.ItemsSource = new ObservableCollection<WordList>(source);
                dialog.SelectedValue = value;
                dialog.ShowDialog();
                // Null when the dialog was closed without Copy, Move or Enter.
                return dialog.Result;
                
        }
    }
}
