/*
 * Speller advanced-options dialog and the result it returns. When the dialog opens, the three
 * speller modes of the ToolsViewModel are snapshotted. On OK a second snapshot is taken and
 * compared with the first. The returned result's OkPressed is true only when at least one mode
 * differs. Callers await the task completed by OkClick.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Settings;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Ixrarel.LingX.Settings.Views
{
    public class SpellerOptionsDialogResult
    {
        public SpellerOptionsDialogResult(ToolsViewModel writingViewModel, bool okPressed)
        {
            SpellerSuggestionMode = writingViewModel.ActiveSpellerSuggestionMode;
            SpellerCompoundsMode = writingViewModel.ActiveSpellerCompoundsMode;
            SpellerVocabularySize = writingViewModel.ActiveSpellerVocabularySize;
            OkPressed = okPressed;
        }

        public SpellerSuggestionMode SpellerSuggestionMode { get; set; }
        public SpellerCompoundsMode SpellerCompoundsMode { get; set; }
        public SpellerVocabularySize SpellerVocabularySize { get; set; }
        public bool OkPressed { get; set; }

        /// <summary>
        /// Equality covers only the three speller modes and ignores OkPressed, so a snapshot taken
        /// on OK can equal the opening snapshot.
        /// </summary>
        public override bool Equals(object obj)
        {
            var val = obj as SpellerOptionsDialogResult;
            if (val == null) return false;

            if (SpellerSuggestionMode != val.SpellerSuggestionMode)
                return false;

            if (SpellerCompoundsMode != val.SpellerCompoundsMode)
                return false;

            if (SpellerVocabularySize != val.SpellerVocabularySize)
                return false;

            return true;
        }
    }

    public partial class SpellerAdvancedOptionsDialog : BaseTextpilotDialog<SpellerOptionsDialogResult>
    {
        private SpellerOptionsDialogResult _oldDialogResult;

        public SpellerAdvancedOptionsDialog()
        {
            InitializeComponent();
        }

        public override Task<SpellerOptionsDialogResult> WaitForButtonPressAsync()
        {
            return _dialogResult.Task;
        }

        public static Task<SpellerOptionsDialogResult> ShowDialogAsync(MetroWindow window, string name, ToolsViewModel viewModel)
        {
            // VerifyAccess throws unless the caller is on the window's dispatcher thread, so the
            // Invoke below runs synchronously on that same thread.
            window.Dispatcher.VerifyAccess();
            return window.Dispatcher.Invoke(() =>
            {
                var settings = new MetroDialogSettings
                {
                    AnimateShow = true,
                    AnimateHide = true,
                    ColorScheme = MetroDialogColorScheme.Accented
                };
                var dialog = new SpellerAdvancedOptionsDialog();
                dialog.nameTextBlock.Inlines.Add(new Run(name));
                dialog.DataContext = viewModel;
                // This opening snapshot is taken before the user edits anything, with OkPressed
                // false.
                dialog._oldDialogResult = new SpellerOptionsDialogResult(viewModel, false);
                return ShowMetroDialogAsync(window, dialog, settings);
            });
        }


        private void OkClick(object sender, RoutedEventArgs e)
        {
            // The mode values are read again from the view model, so changes made through the
            // dialog's bindings are captured here.
            var newDialogResult = new SpellerOptionsDialogResult((ToolsViewModel)DataContext, true);
            if (newDialogResult.Equals(_oldDialogResult))
            {
                // Example: the dialog opens with vocabulary Large, and the user presses OK without
                // changing any mode. Both snapshots are then equal, so the caller receives
                // OkPressed false and can skip applying settings.
                newDialogResult.OkPressed = false;
            }
            // TrySetResult lets only the first press complete the task. Later clicks leave the
            // result unchanged.
            _dialogResult.TrySetResult(newDialogResult);
        }
    }
}
