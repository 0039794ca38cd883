using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Manages a list of UserRules, handling insert and removal operations against the list, as well as adding 
    /// and removal capabilities for individual elements in the list.
    /// </summary>
    public interface IUserRuleHandler
    {
        /// <summary>
        /// Add a single user rule to the list.
        /// </summary>
        /// <param name="userRule">The user rule to add</param>
        void AddUserRule(UserRule userRule);

        /// <summary>
        /// Add a collection of new user rules, removing the existing ones.
        /// </summary> 
        /// <param name="userRuleCollection">New list of user rules</param>
        void AddUserRules(ICollection<UserRule> userRuleCollection);
        
        /// <summary>
        /// Remove individual user rule
        /// </summary>
        /// <param name="userRule">The user rule to remove</param>
        void RemoveUserRule(UserRule userRule);

        /// <summary>
        /// Get all user rules
        /// </summary>
        ICollection<UserRule> GetUserRules();

        /// <summary>
        /// Remove all user rules.
        /// </summary>
        void RemoveAllUserRules();
    }
}
