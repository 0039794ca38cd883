/*
 * Contract for a disposable spell-check service that checks one word at a time or a whole document
 * asynchronously. It keeps the last word and preceding text it checked, and raises
 * UpdateSuggestionNeeded for suggestion refreshes.
 */
using System;
using System.Windows.Controls.Primitives;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.EditDocHandler;
using Ixrarel.Windows.TXControls;
using System.Threading.Tasks;


namespace Ixrarel.Windows.Common.Spellcheck
{
   public interface ISpellCheckService : IDisposable
    {
        bool IsRunCheckDocument { get; }

        Task<bool> SpellCheckNextWord(WordInfo wordToCheck, string previousText, SpellCheckMode? mode = null,
            string previousWord = null, bool isFirstTime = true);

        Task<bool> SpellCheckDocument(SpellCheckMode mode);

        /// <summary>
        /// Differs from the async SpellCheckNextWord only in letter case and in taking no
        /// arguments.
        /// </summary>
        void SpellcheckNextWord();

        WordInfo LastCheckedWord { get; }
        string LastPreviousText { get; }

        SpellCheckMode SpellcheckMode { get; set; }

        bool ImmediateExit { set; }

        event EventHandler<WordinfoEventArgsEx> UpdateSuggestionNeeded;

        void SpellCheckFinished();

        void Stop();

        string CurrentSentence { get; set; }
    }
}
