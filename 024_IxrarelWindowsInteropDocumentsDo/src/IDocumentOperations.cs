using System;
using System.Drawing;
using System.Threading;

namespace Ixrarel.Windows.Interop.Documents
{
    /// <summary>
    /// What the programs read from and write to the focused document, whatever its kind.
    /// </summary>
    public interface IDocumentOperations
    {
        DocumentHandlerType DocumentType { get; }
        IntPtr Hwnd { get; }
        string ProcessName { get; }
        string ClassName { get; }

        string GetOwnerProcessName();
        void ChangeDocumentLanguage(int languageId);

        string GetSelectedText(out bool isNotUpplyClipboard);
        string GetSelectedTextWithMetaData();
        void SetSelectedText(int position, int length);
        string GetTextWithMetadataUnderPoint(Point screenCoordinates, bool returnAllDocumenttext);

        void GetTextAtCursor(out string leftContext, out string rightContext);
        WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText);
        string GetSentenceAtCursor();
        WordInfo GetNextWord(CancellationToken token, Action<double, double?> updateStatusFn, bool isCheckGrammar, ref string previousWord, out string previousText, bool startFromBeginning = false);

        void InsertText(string text);
        void ReplaceWordAtCursor(string replacement);
        void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars);
        void ReplaceLastActiveWord(string replacement, string compoundWord);
        void SelectLastActiveWord(bool withCompound = false);
        void SelectLastActiveSentence();

        void RecheckDocument();
        void EnableDocumentSpellcheck(bool enabled = true);
    }
}
