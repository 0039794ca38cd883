/*
 * Creates a dictionary provider bound to the given claims manager.
 */
using Ixrarel.Authorization.Client;

namespace Ixrarel.Dictionaries.API
{
    public interface IDictionaryProviderFactory
    {
        DictionaryProvider CreateDictionaryProvider(IClaimsManager claimsManager);
    }
}
