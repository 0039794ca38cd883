/*
 * Narrows the dictionaries a concrete subclass exposes to those the caller's claims grant, and
 * leaves article lookup to the subclass. Subclasses supply the full list and the claim string for
 * each dictionary. AvailableDictionaries passes each one through a claim check against the claims
 * manager given at construction.
 */
using Ixrarel.Authorization.Client;
using System.Collections.Generic;
using System.Linq;


namespace Ixrarel.Dictionaries.API
{
  public abstract class DictionaryProvider
    {
        private readonly IClaimsManager claimsManager;

        public abstract IArticleProvider CreateArticleProvider(IEnumerable<DictionaryDescription> descriptions);
        protected abstract IEnumerable<DictionaryDescription> UnfilteredDictionaries { get;}
        
        protected DictionaryProvider(IClaimsManager claimsManager)
        {
            this.claimsManager = claimsManager;
        }

        public IEnumerable<DictionaryDescription> AvailableDictionaries
        {
            get
            {
                // Where is deferred, so the claim checks run again each time the result is
                // enumerated, not once when the property is read.
                return this.UnfilteredDictionaries.Where(availableDIctionary => this.DictionaryIsAuthorized(availableDIctionary));
            }
        }

        private bool DictionaryIsAuthorized(DictionaryDescription aDictionary)
        {
            var dictionaryName = GetClaimValueForDictionary(aDictionary);
            // A dictionary is listed only if the user holds a "ixrarel.dictionary" claim whose
            // value equals the string the subclass maps it to.
            return this.claimsManager.HasClaim("ixrarel.dictionary", dictionaryName);
        }

        protected abstract string GetClaimValueForDictionary(DictionaryDescription aDictionary);

    }
}
