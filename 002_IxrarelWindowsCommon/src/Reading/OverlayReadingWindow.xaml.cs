/*
 * WPF window that shows text being read and highlights the current word by selecting a character
 * range in TextBoxValue.
 */
using System.Windows;
using Ixrarel.Windows.Common.UI.Settings;

namespace Ixrarel.Windows.Common.Reading
{
    /// <summary>
    /// Interaction logic for OverlayReadingWindow.xaml
    /// </summary>
    public partial class OverlayReadingWindow : Window
    {
        public OverlayReadingWindow(ToolsViewModel model)
        {
            // The view model is assigned before InitializeComponent, so bindings declared in the
            // markup already see it when they are created.
            DataContext = model;
            InitializeComponent();
        }

        /// <summary>
        /// The position and count are offsets into the text last set by SetText; focus is taken
        /// first so the selected range is shown as the active selection.
        /// </summary>
        public void ActiveVoice_WordCompleted(int characterPosition, int eharacterCount)
        {
            TextBoxValue.Focus();
            TextBoxValue.Select(characterPosition, eharacterCount);
        }

        public void SetText(string selectedText)
        {
            TextBoxValue.Text = selectedText;
        }
    }
}
