using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Represents a collection of user words.
    /// </summary>
    public interface IUserWordHandler
    {
        /// <summary>
        /// Add user word to personal word list.
        /// </summary>
        /// <param name="userWord">User word to add</param>
        void AddUserWord(string userWord);

        /// <summary>
        /// Add user words to personal word list.
        /// </summary>
        /// <param name="userWords">User words to add</param>
        void AddUserWords(ICollection<string> userWords);

        /// <summary>
        /// Remove specific personal user word.
        /// </summary>
        /// <param name="userWord">User word to remove</param>
        void RemoveUserWord(string userWord);

        /// <summary>
        /// Remove all personal user words.
        /// </summary>
        void RemoveAllUserWords();
        
        /// <summary>
        /// Get all user words
        /// </summary>
        ICollection<string> GetUserWords();
    }
}
