/*
 * Supplies the dictionary service with a legacy dictionary provider, built from the claims manager
 * and language-profile service given to the constructor. The provider is created on the first read
 * of DictionaryProvider and kept in a field, so every later composite article provider comes from
 * that same instance. GetCompositeArticleProvider only forwards the active dictionaries to it.
 */
using System.Collections.Generic;
using Ixrarel.Authorization.Client;
using Ixrarel.Dictionaries.API;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Logger;
using Ixrarel.LegacyDictionaryProvider;

namespace Ixrarel.LingX.Dictionaries
{
    public class DictionariesService : DictionariesServiceBase
    {
        private DictionaryProvider _legacyDictionaryProvider;
        private readonly IClaimsManager _claimsManager;
        /// <summary>
        /// The ??= pattern builds the provider on first use only, after the constructor has stored
        /// _claimsManager.
        /// </summary>
        protected override DictionaryProvider DictionaryProvider => _legacyDictionaryProvider ??
                                                                    (_legacyDictionaryProvider = new LegacyDictionaryProvider.LegacyDictionaryProvider(_claimsManager));
        public DictionariesService(IClaimsManager claimsManager, IAppLanguageProfileService languageProfileService) : base(languageProfileService)
        {
            _claimsManager = claimsManager;
        }

        protected override IArticleProvider GetCompositeArticleProvider(IEnumerable<DictionaryDescription> activeDictionaries)
        {
            return DictionaryProvider.CreateArticleProvider(activeDictionaries);
        }
    }
}
