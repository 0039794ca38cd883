/*
 * Adds a word replacement to a word list and reports the outcome as a WPF MessageBoxResult.
 */
using System.Windows;

namespace Ixrarel.Windows.Common.LanguageProfiles
{
    public interface ICommonReplacementsHelper
    {
        MessageBoxResult AddReplacement(string word, string replacement, int wordListId);
    }
}
