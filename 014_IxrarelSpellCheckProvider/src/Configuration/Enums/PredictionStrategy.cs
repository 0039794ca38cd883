/*
 * Lists the prediction sources, with values 0 to 2 in declared order.
 */
namespace Ixrarel.SpellCheckProvider.Configuration.Enums
{
    public enum PredictionStrategy
    {
        LanguageModelOnly = 0,
        WordListOnly,
        UseWordListIfLanguageModelEmpty
    }
}
