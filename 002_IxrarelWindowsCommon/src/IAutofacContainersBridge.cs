/*
 * Contract for text and document operations on the active document. It covers reading words and
 * sentences at the cursor, stepping through words during a spell check, replacing or inserting
 * text, and querying the caret, hotkeys and document support mode.
 */
using System.Drawing;
using System.Threading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;

namespace Ixrarel.Windows.Common
{
    public interface IAutofacContainersBridge
    {
        string GetSentenceAtCursorWrapper();
        
        /// <summary>
        /// updateStatusFn has the same (double, double?) shape as
        /// IApplicationRoutine.SpellCheckStatusUpdate(current, total). previousWord is passed by
        /// ref so each call can hand it on to the next, and previousText is set by every call.
        /// </summary>
        WordInfo GetNextWordWrapper(CancellationToken token, System.Action<double, double?> updateStatusFn,
            bool isCheckGrammar, ref string previousWord, out string previousText, bool startFromBegining = false);
        string EndSentenceSymbols { get; }
        string SeparatorSymbols { get; }
        IDocumentOperations ActiveDocumentHandler { get; }

        void RecheckDocument();
        /// <summary>
        /// charPressed is the key that triggered the lookup; the text left of the cursor comes back
        /// through the two out parameters.
        /// </summary>
        WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText);
        void ReplaceLastActiveWord(string replacement, string compoundWord = null);
        void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars);
        void InsertText(string text);
        void ReplaceWordAtCursor(string replacement);
        Rectangle CaretPosition { get;  }
        HotKeySetCollection HotKeyCollection { get; }
        bool IsOwnProcWindowInFocus { get; set; }
        void SetActiveDocumentSupportMode(DocumentSupportMode supportMode);
        void ForceDocumentChanged(AppJsonService appJsonService, DocumentChangedEventArgs documentChangedEventArgs);
        DocumentSupportMode GetActiveDocumentSupportMode();
        WordInfo FixPosition(WordInfo curWordInfo);
    }
}
