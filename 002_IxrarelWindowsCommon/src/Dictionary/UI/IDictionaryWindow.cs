/*
 * Defines how dictionary text is inserted, and what a window that shows dictionary results must
 * provide.
 */
namespace Ixrarel.Windows.Common.Dictionary.UI
{
    /// <summary>
    /// InsertAfterCursor and Replacement are aliases equal to Add (0) and Replace (1).
    /// </summary>
    public enum InsertationMode
    {
        Add,
        Replace,
        InsertAfterCursor = Add,
        Replacement = Replace
    }

    public interface IDictionaryWindow
    {
        void ShowResults(string word, string html);
        IAppDictionariesService AppDictionariesService { get; set; }
        void Close();
    }
}
