/*
 * Builds the option-id table that CoreSpellCheckerOptionValues uses to reach each tunable setting
 * of a speller core. Each entry pairs an id with a handler typed by its value kind (enum, integer,
 * boolean or float) and with delegates that read and write one core property. Numeric getters
 * format with the invariant culture. Boolean getters are lowercased by their handler. Enum getters
 * produce member names that the enum handler parses back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixrarel.SpellCheckProvider.Configuration.Enums;
using Ixrarel.SpellCheckProvider.Core;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    /// <summary>
    /// Holds no state; each call builds new handler instances.
    /// </summary>
    internal class OptionHandlerFactory
    {
        /// <summary>
        /// Every handler wraps the same coreSpellChecker, so reads and writes through the returned
        /// table act on that one instance. Calling again yields a separate table whose handlers
        /// share state only through the core.
        /// </summary>
        public static Dictionary<string, ICoreSpellCheckerOptionHandler> CreateOptionHandlers(ISpellerCore coreSpellChecker)
        {
            // The InvariantCultureIgnoreCase comparer lets "compounding" find "Compounding", so an
            // added id differing from an existing one only by case would make this initializer
            // throw ArgumentException. Ids need not equal property names:
            // "AllowWildcardsInPrediction" drives UseWildcardsInPrediction, and "Strategy" drives
            // SpellerStrategy. The table holds 17 entries: 4 enum, 4 integer, 7 boolean and 2
            // float.
            return new Dictionary<string, ICoreSpellCheckerOptionHandler>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"Compounding", new EnumCoreSpellCheckerOptionHandler<CompoundingStrategy>(coreSpellChecker, c => c.CompoundingStrategy.ToString(), (c, v) => c.CompoundingStrategy = v)},
                {"Strategy", new EnumCoreSpellCheckerOptionHandler<SpellerStrategy>(coreSpellChecker, c => c.SpellerStrategy.ToString(), (c, v) => c.SpellerStrategy = v)},
                {"WordClassification", new EnumCoreSpellCheckerOptionHandler<WordClassification>(coreSpellChecker, c => c.WordClassification.ToString(), (c, v) => c.WordClassification = v)},
                {"PredictionStrategy", new EnumCoreSpellCheckerOptionHandler<PredictionStrategy>(coreSpellChecker, c => c.PredictionStrategy.ToString(), (c, v) => c.PredictionStrategy = v)},

                {"FrequencyFloor", new IntegerCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.FrequencyFloor.ToString(CultureInfo.InvariantCulture), (c, v) => c.FrequencyFloor = v)},
                {"MaxSpellerSuggestionCount", new IntegerCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.MaxSpellerSuggestionCount.ToString(CultureInfo.InvariantCulture), (c, v) => c.MaxSpellerSuggestionCount = v)},
                {"MaxPredictionSuggestionCount", new IntegerCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.MaxPredictionSuggestionCount.ToString(CultureInfo.InvariantCulture), (c, v) => c.MaxPredictionSuggestionCount = v)},
                {"CorrectivePredictionMinPrefixLength", new IntegerCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.CorrectivePredictionMinPrefixLength.ToString(CultureInfo.InvariantCulture), (c, v) => c.CorrectivePredictionMinPrefixLength = v)},

                {"LookupWordFirst", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.LookupWordFirst.ToString(), (c, v) => c.LookupWordFirst = v)},
                {"UseUserLanguageModel", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.UseUserLanguageModel.ToString(), (c, v) => c.UseUserLanguageModel = v)},
                {"FilterPredictionsOnInputCaseForLowerCasePrefix", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.FilterPredictionsOnInputCaseForLowerCasePrefix.ToString(), (c, v) => c.FilterPredictionsOnInputCaseForLowerCasePrefix = v)},
                {"FilterPredictionsOnInputCaseForFrontCasePrefix", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.FilterPredictionsOnInputCaseForFrontCasePrefix.ToString(), (c, v) => c.FilterPredictionsOnInputCaseForFrontCasePrefix = v)},
                {"TransformPredictionsToInputCaseForFrontCasePrefix", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.TransformPredictionsToInputCaseForFrontCasePrefix.ToString(), (c, v) => c.TransformPredictionsToInputCaseForFrontCasePrefix = v)},
                {"AllowWildcardsInPrediction", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.UseWildcardsInPrediction.ToString(), (c, v) => c.UseWildcardsInPrediction = v)},
                {"UseCorrectivePrediction", new BooleanCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.UseCorrectivePrediction.ToString(), (c, v) => c.UseCorrectivePrediction = v)},

                {"UserLanguageModelWeight", new FloatCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.UserLanguageModelWeight.ToString(CultureInfo.InvariantCulture), (c, v) => c.UserLanguageModelWeight = v)},
                {"PredictionRelativeProbability", new FloatCoreSpellCheckerOptionHandler(coreSpellChecker, c => c.PredictionRelativeProbability.ToString(CultureInfo.InvariantCulture), (c, v) => c.PredictionRelativeProbability = v)},
            };
        }
    }
}
