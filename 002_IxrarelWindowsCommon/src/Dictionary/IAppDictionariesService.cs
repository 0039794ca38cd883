using System.Collections.Generic;
using System.Globalization;
using Ixrarel.Dictionaries.API;

namespace Ixrarel.Windows.Common.Dictionary
{
    public interface IAppDictionariesService
    {
        IEnumerable<DictionaryDescription> AvailableDictionaries { get; }
       
        /// <summary>
        /// Returns article content for the phrase as one string, built from the active
        /// dictionaries.
        /// </summary>
        string ActiveDictionariesFindArticlesFor(IIxrarelProductConfig config, string phrase);

        /// <summary>
        /// Find all dictionary entires for specified phrase
        /// </summary>
        /// <param name="maxArticles">Maximum numbers of articles returned</param>
        /// <returns>List of article names (and also documents/files/assets) available for this phrase </returns>
        string[] ActiveDictionariesFindArticlesNames(string phrase, int maxArticles = 6);

        /// <summary>
        /// Call after the active profile's dictionary selection changes, so ActiveDictionaries is
        /// rebuilt.
        /// </summary>
        void OnProfileDictionariesChanged();

        IEnumerable<DictionaryDescription> ActiveDictionaries { get; }
        IEnumerable<DictionaryDescription> GetDictionariesAvailableForCulture(CultureInfo cultureInfo);
    }
}
