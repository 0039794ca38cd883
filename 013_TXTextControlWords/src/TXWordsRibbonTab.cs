using Microsoft.Windows.Controls.Ribbon;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// A ribbon tab of the word processor that works on the window's text control.
    /// </summary>
    public class TXWordsRibbonTab : RibbonTab
    {
        /// <summary>
        /// These hide the inherited layout properties of the same names, so that in the tabs
        /// VerticalAlignment.Top and HorizontalAlignment.Left name the TX alignments.
        /// </summary>
        protected static new readonly TXTextControl.VerticalAlignment VerticalAlignment;
        protected static new readonly TXTextControl.HorizontalAlignment HorizontalAlignment;

        public TXTextControl.WPF.TextControl TextControlInstance { get; set; }
    }
}
