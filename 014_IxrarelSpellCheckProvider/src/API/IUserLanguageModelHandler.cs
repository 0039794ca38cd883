using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Provides a dynamically changing language model based on user typing history.
    /// </summary>
    public interface IUserLanguageModelHandler
    {
        /// <summary>
        /// Apply text to language model.
        /// </summary>
        /// <param name="history">text to be applied to language model</param>
        void UpdateUserLanguageModel(string history, LMParagraphBoundary boundary);

        /// <summary>
        /// The obsolete overload has no paragraph boundary.
        /// </summary>
        [System.Obsolete("This method will be removed. Use UpdateUserLanguageModel(string, LMParagraphBoundary) instead.")]
        void UpdateUserLanguageModel(string history);

        /// <summary>
        /// Erase all user language model history.
        /// </summary>
        void ClearUserLanguageModel();

        /// <summary>
        /// For debug purposes only.
        /// Traverses the user Ngram data structure and outputs each Ngram and respective count.
        /// </summary>
        /// <returns>All user Ngrams</returns>
        IEnumerable<Ngram> GetUserNgramsForDebug();

        /// <summary>
        /// Imports user language model data to the core engine in binary format.
        /// </summary>
        /// <param name="data">User language model data</param>
        void SetUserLanguageModelData(UserLanguageModelData data);

        /// <summary>
        /// Exports data from user language model to binary format.
        /// </summary>
        /// <returns>User language model data</returns>
        UserLanguageModelData GetUserLanguageModelData();
    }
}
