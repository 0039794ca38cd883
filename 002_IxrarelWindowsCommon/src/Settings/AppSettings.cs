/*
 * Defines the settings enums for prediction, speller school level, suggestion mode, vocabulary
 * size, suggestion hotkeys and compound handling. Main members carry a Description attribute
 * holding a key string. Alias members reuse a main member's value and carry no Description, so a
 * value compares equal whichever name it was parsed from. Some values skip numbers
 * (PredictionMode.Nothing is 3, SpellerCompoundsMode.SuggestNew is 2), so stored numbers must
 * match these exact values.
 */
using System.ComponentModel;

namespace Ixrarel.Windows.Common.Settings
{
    public enum PredictionMode
    {
        [Description("PredictionMode_PredictThisWordOnly")]
        PredictThisWordOnly = 0,
        [Description("PredictionMode_PredictNextWord")]
        PredictNextWord = 1,
        [Description("PredictionMode_Nothing")]
        Nothing = 3,
        /// <summary>
        /// Standard, Both and PredictNextWord all equal 1, so ToString on that value may return any
        /// of those names; compare values, not names.
        /// </summary>
        Standard = PredictNextWord,
        Predict = PredictThisWordOnly,
        Both = PredictNextWord
    }

    public enum SpellerSchoolMode
    {
        [Description("SpellerSchoolMode_Primary")]
        Primary = 0,
        [Description("SpellerSchoolMode_Secondary")]
        Secondary = 1,
        [Description("SpellerSchoolMode_High")]
        High = 2,
        None = Primary,
        Extended = High
    }

    public enum SpellerSuggestionMode
    {
        [Description("SpellerSuggestionMode_Normal")]
        Normal = 0,
        [Description("SpellerSuggestionMode_Advanced")]
        Advanced = 1,
        Extended = Advanced
    }

    public enum SpellerVocabularySize
    {
        [Description("SpellerVocabularySize_Small")]
        Small = 0,
        [Description("SpellerVocabularySize_Medium")]
        Medium = 1,
        [Description("SpellerVocabularySize_Large")]
        Large = 2,
        Extended = Large 
    }

    public enum SelectSuggestionOptions
    {
        [Description("HotKeyUC_SuggestionHotkeysDisable")]
        DontUse = 0,
        [Description("HotKeyUC_SuggestionHotkeysF")]
        Fkeys = 1,
        [Description("HotKeyUC_SuggestionHotkeysD")]
        Didgits = 2,
        FunctionKeys = Fkeys,
        TenKeys = Didgits
    }

    public enum SpellerCompoundsMode
    {
        [Description("SpellerCompoundsMode_Ignore")]
        Ignore = 0,
        [Description("SpellerCompoundsMode_SuggestNew")]
        SuggestNew = 2,
        Extended = SuggestNew
    }
}
