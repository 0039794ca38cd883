/*
 * Contract for a handler that keeps boost lists for single words and for words with a left-side
 * context. Entries can be loaded as whole collections through the Initialise methods, added one at
 * a time through the Activate methods, and read back through the Get methods. Several getters and
 * adders are marked Obsolete, and the enabled flag is read-only.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.API
{
    public interface ISortingDynamicsHandler
    {
        bool SortingDynamicsIsEnabled { get; }
        [Obsolete("This method will be removed")] ICollection<BoostedWord> GetUserWordsBoosts();
        [Obsolete("This method will be removed")] void AddUserWordsBoost(ICollection<BoostedWord> userWordsBoosts);
        ICollection<BoostedWord> GetActivatedWords();
        [Obsolete("This method will be removed")] void AddActivatedWords(ICollection<BoostedWord> activatedWords);
        ICollection<BoostedWordWithContext> GetActivatedBigrams();
        [Obsolete("This method will be removed")] void AddActivatedBigrams(ICollection<BoostedWordWithContext> activatedBigrams);
        /// <summary>
        /// When no boost value is passed, these two methods receive -1, and the implementation
        /// decides what that value means.
        /// </summary>
        void ActivateBigram(string leftWordContext, string word, int boostValue = -1);
        void ActivateWord(string word, int boostValue = -1);
        void InitialiseActivatedWords(ICollection<BoostedWord> activatedWords);
        void InitialiseActivatedBigrams(ICollection<BoostedWordWithContext> activatedBigrams);
    }
}
