/*
 * Bundles a profile culture, a set of dictionary descriptions and the article provider built for
 * them. Equality and hashing look only at the culture and the descriptions, so two instances with
 * the same culture and the same descriptions compare equal whatever provider each one holds.
 */
using Ixrarel.Dictionaries.API;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixrarel.Windows.Common.Dictionary
{
    public class CompositeArticleProviderInfo
    {
        public CultureInfo ProfileCulture { get; set; }

        public IEnumerable<DictionaryDescription> DictionaryDescriptions { get; set; }

        public IArticleProvider CompositeArticleProvider { get; set; }

        public override bool Equals(object obj)
        {
            var info = obj as CompositeArticleProviderInfo;
            if (info == null)
                return false;

            return ProfileCulture.Equals(info.ProfileCulture) && DictionaryDescriptionsEquals(info.DictionaryDescriptions);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the hashes of the distinct items with XOR, so order and duplicates
                // do not change the result, matching Equals.
                return ((ProfileCulture != null ? ProfileCulture.GetHashCode() : 0) * 397) ^ (DictionaryDescriptions != null ? DictionaryDescriptions.Distinct().Aggregate(0, (h, d) => h ^ (d != null ? d.GetHashCode() : 0)) : 0);
            }

        }

        /// <summary>
        /// Treats both sequences as sets: the set difference in each direction must be empty, so
        /// order and duplicates are ignored, and [A, B, B] equals [B, A]. Both null counts as
        /// equal; exactly one null does not.
        /// </summary>
        public bool DictionaryDescriptionsEquals(IEnumerable<DictionaryDescription> descriptions)
        {
            if (descriptions == null && DictionaryDescriptions == null)
                return true;
            if (descriptions == null || DictionaryDescriptions == null)
                return false;

            var delta1 = descriptions.Except(DictionaryDescriptions).ToList();
            var delta2 = DictionaryDescriptions.Except(descriptions).ToList();

            return !delta1.Any() && !delta2.Any();

        }
    }
    
}
