namespace TX_Text_Control_Words
{
    /// <summary>
    /// How a document saved as HTML writes its stylesheet, and to which file.
    /// </summary>
    public class FileHandler
    {
        public string CSSFileName { get; set; } = string.Empty;

        public TXTextControl.CssSaveMode CSSSaveMode { get; set; } = TXTextControl.CssSaveMode.Inline;
    }
}
