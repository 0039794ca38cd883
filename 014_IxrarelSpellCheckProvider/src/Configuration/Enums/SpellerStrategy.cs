namespace Ixrarel.SpellCheckProvider.Configuration.Enums
{
    /// <summary>
    /// Lists the speller lookup modes, with values 0 to 4 in declared order.
    /// </summary>
    public enum SpellerStrategy
    {
        OnlyRules = 0,
        BasisExtension,
        RulesThenBasis,
        OnlyBasis,
        CombinedLookup
    }
}
