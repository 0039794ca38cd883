using System;
using System.Collections.Generic;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;

namespace Ixrarel.Windows.Interop.Documents
{
    /// <summary>
    /// The focused document changed: the new window's class, process and support mode.
    /// </summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        public DocumentChangedEventArgs(string className, string processName, DocumentSupportMode mode)
        {
            ClassName = className;
            ProcessName = processName;
            Mode = mode;
        }

        public string ClassName { get; }
        public string ProcessName { get; }
        public DocumentSupportMode Mode { get; }
    }

    /// <summary>
    /// The language ids (LCID) a document's own proofing tools support.
    /// </summary>
    public class ProofingLanguagesEventArgs : EventArgs
    {
        public ProofingLanguagesEventArgs(IEnumerable<int> languages)
        {
            ProofingSupportedLanguages = new List<int>(languages);
        }

        public List<int> ProofingSupportedLanguages { get; }
    }

    /// <summary>
    /// Asks the handler whether Word is misspelled; the handler sets IsError.
    /// </summary>
    public class SpellCheckWordEventArgs : EventArgs
    {
        public SpellCheckWordEventArgs(string word)
        {
            Word = word;
        }

        public string Word { get; }
        public bool IsError { get; set; }
    }
}
