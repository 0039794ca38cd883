// Stand-in for the TX Text Control WPF editor (not served): a text box that holds the text, its
// named parts and fields.
using System.Windows;
using System.Windows.Controls;

namespace TXTextControl.WPF
{
    public class TextControl : TextBox
    {
        private readonly ParagraphFormat paragraphFormat = new ParagraphFormat();

        public TextControl()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.Wrap;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            SubTextParts = new SubTextPartCollection(position => ScrollToLine(GetLineIndexFromCharacterIndex(position)));
            paragraphFormat.AlignmentChanged += (s, e) => TextAlignment =
                paragraphFormat.Alignment == TXTextControl.HorizontalAlignment.Center ? TextAlignment.Center
                : paragraphFormat.Alignment == TXTextControl.HorizontalAlignment.Right ? TextAlignment.Right
                : paragraphFormat.Alignment == TXTextControl.HorizontalAlignment.Justify ? TextAlignment.Justify : TextAlignment.Left;
        }

        public TableCollection Tables { get; } = new TableCollection();

        public SubTextPartCollection SubTextParts { get; }

        public ApplicationFieldCollection ApplicationFields { get; } = new ApplicationFieldCollection();

        public Selection Selection => new Selection(SelectionStart, SelectionLength, SelectedText, paragraphFormat);

        /// <summary>
        /// Table formatting needs a table at the input position, which this engine never has.
        /// </summary>
        public void TableFormatDialog()
        {
        }
    }
}
