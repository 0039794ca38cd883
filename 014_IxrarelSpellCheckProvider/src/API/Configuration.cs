namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Selects a speller. The native-language default of "no" matches the default in the
    /// configuration element.
    /// </summary>
    public class SpellCheckerConfigurationKey : WordListConfigurationKey
    {
        /// <summary>
        /// This key does not override Equals, so two keys built from equal values are different
        /// objects for equality.
        /// </summary>
        public SpellCheckerConfigurationKey(string cultureId, SpellerType spellerType, string userNativeLanguage = "no")
            : base(cultureId, spellerType, userNativeLanguage)
        {
            CultureId = cultureId;
            SpellerType = spellerType;
            UserNativeLanguage = userNativeLanguage;
        }

        public string CultureId { get; private set; }
        public SpellerType SpellerType { get; private set; }
        public string UserNativeLanguage { get; private set; }
    }
    
    /// <summary>
    /// Marked obsolete and should not be used anymore. Its existence is too confusing, considering its
    /// equal to SpellCheckerConfigurationKey, which derives from it so that older callers still build.
    /// </summary>
    [System.Obsolete("Use SpellCheckerConfigurationKey instead")]
    public class WordListConfigurationKey
    {
        public WordListConfigurationKey(string cultureId, SpellerType spellerType, string userNativeLanguage = "no")
        {
            CultureId = cultureId;
            SpellerType = spellerType;
            UserNativeLanguage = userNativeLanguage;
        }

        public string CultureId { get; private set; }
        public SpellerType SpellerType { get; private set; }
        public string UserNativeLanguage { get; private set; }
    }
}
