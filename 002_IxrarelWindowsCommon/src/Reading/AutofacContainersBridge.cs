/*
 * Exposes document-reading and hotkey operations as one object by forwarding each call to a
 * DocumentsManager and an IHotKeySetsListener, both resolved once from an Autofac container at
 * construction. No member adds logic, so results, exceptions and side effects come from those two
 * services. The IsOwnProcWindowInFocus setter writes straight through to the manager, so its state
 * is shared with anything else using that manager.
 */
using System;
using System.Drawing;
using System.Threading;
using Autofac;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners.API;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;

namespace Ixrarel.Windows.Common.Reading
{
    public class AutofacContainersBridge : IAutofacContainersBridge
    {
        private DocumentsManager _documentsManager;
        private IHotKeySetsListener _hotKeySetsListener;

        /// <summary>
        /// Both services are resolved here and kept for the bridge's lifetime; Resolve throws if
        /// the container cannot supply either type, so the bridge cannot exist without them.
        /// </summary>
        public AutofacContainersBridge(IContainer container)
        {
            _documentsManager = container.Resolve<DocumentsManager>();
            _hotKeySetsListener = container.Resolve<IHotKeySetsListener>();
        }

        public string GetSentenceAtCursorWrapper() => _documentsManager.GetSentenceAtCursor();

        public string EndSentenceSymbols => _documentsManager.EndSentenceSymbols;

        public string SeparatorSymbols => _documentsManager.SeparatorSymbols;

        public IDocumentOperations ActiveDocumentHandler => _documentsManager.ActiveDocumentHandler;

        public void RecheckDocument()
        {
            _documentsManager.RecheckDocument();
        }

        /// <summary>
        /// The pressed character, and the word left of the cursor and the preceding text returned
        /// through the out parameters, all come from the manager unchanged.
        /// </summary>
        public WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText)
        {
            return _documentsManager.GetWordAtCursor(charPressed, out leftWord, out previousText);
        }

        public void ReplaceLastActiveWord(string replacement, string compoundWord)
        {
            _documentsManager.ReplaceLastActiveWord(replacement, compoundWord);
        }

        public void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars)
        {
            _documentsManager.ReplaceTextAtCursor(replacement, leftChars, rightChars);
        }

        public void InsertText(string text)
        {
            _documentsManager.InsertText(text);
        }

        public void ReplaceWordAtCursor(string replacement)
        {
            _documentsManager.ReplaceWordAtCursor(replacement);
        }

        public Rectangle CaretPosition => _documentsManager.CaretPosition;

        /// <summary>
        /// previousWord is passed by ref so the manager can update it and the caller can feed it
        /// back on the next call when stepping through the document word by word; startFromBegining
        /// defaults to false.
        /// </summary>
        public WordInfo GetNextWordWrapper(CancellationToken token,
            Action<double, double?> updateStatusFn, bool isCheckGrammar,
            ref string previousWord, out string previousText, bool startFromBegining = false)
        {
            return _documentsManager.GetNextWord(token, updateStatusFn, isCheckGrammar, ref previousWord,
                out previousText, startFromBegining);
        }

        public HotKeySetCollection HotKeyCollection => _hotKeySetsListener.HotKeyCollection;

        /// <summary>
        /// Reads and writes go to the manager, so a value set here is the same one the manager
        /// sees.
        /// </summary>
        public bool IsOwnProcWindowInFocus
        {
            get => _documentsManager.IsOwnProcWindowInFocus;
            set => _documentsManager.IsOwnProcWindowInFocus = value;
        }

        public void SetActiveDocumentSupportMode(DocumentSupportMode supportMode)
        {
            _documentsManager.SetActiveDocumentSupportMode(supportMode);
        }

        /// <summary>
        /// The caller supplies both the JSON service and the event data; the bridge passes them on
        /// without checking them.
        /// </summary>
        public void ForceDocumentChanged(AppJsonService appJsonService,
            DocumentChangedEventArgs documentChangedEventArgs)
        {
            _documentsManager.ForceDocumentChanged(appJsonService, documentChangedEventArgs);
        }

        public DocumentSupportMode GetActiveDocumentSupportMode()
        {
            return _documentsManager.GetActiveDocumentSupportMode();
        }

        /// <summary>
        /// Returns whatever WordInfo the manager produces from the given one.
        /// </summary>
        public WordInfo FixPosition(WordInfo curWordInfo) => _documentsManager.FixPosition(curWordInfo);
    }
}
