/*
 * Lists the compound-word handling modes, with implicit values 0 to 3.
 */
namespace Ixrarel.SpellCheckProvider.Configuration.Enums
{
    public enum CompoundingStrategy
    {
        NoCompound,
        VerifyCompound,
        SuggestCompound,
        ShowDelimiter
    }
}
