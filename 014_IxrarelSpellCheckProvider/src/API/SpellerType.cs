/*
 * Chooses the speller variant; Core is an alias of Normal, value 0.
 */
namespace Ixrarel.SpellCheckProvider.API
{
    public enum SpellerType
    {
        Normal = 0,
        Extended = 1,
        Core = Normal
    }
}
