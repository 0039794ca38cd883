/*
 * Reports which features and product variants the current license enables, some of them for a
 * given culture.
 */
using System.Globalization;

using Ixrarel.Windows.Common.PredictionCorrection;

namespace Ixrarel.Windows.Common.Licensing
{
    public interface ILicensingHelper
    {
        string ProductName { get; }
        bool IsEditorEnabled { get; }
        bool IsConfusablesEnabled { get; }
        /// <summary>
        /// Confusables and OCR are checked per CultureInfo, so their availability can differ by
        /// language; the IsConfusablesEnabled property takes no culture.
        /// </summary>
        bool IsConfusablesEnabledForCulture(CultureInfo culture);
        bool IsOcrEnabledForCulture(CultureInfo culture);
        bool IsAnyMainProductEnabled { get; }
        bool AreDialectsEnabled { get; }
        bool IsAddreplacementButtonAvaliable { get; }
        bool IsOverlayReadingWindowEnabled { get; }
        bool IsGrammarCheckEnabled { get; }
        bool IsExtendedSpellerEnabled { get; }
        bool PhoneVoicesEnabled { get; }
        bool ReplacementsEnabled { get; }
        bool SpeechWhileTypingEnabled { get; }
        bool SuggestionsReadingEnabled { get; }
        bool ActivationActionsEnabled { get; }
        bool DeactivationActionsEnabled { get; }
        string QuickGuidePath { get; }
        /// <summary>
        /// Gives the SpellCheckMode that the advanced spell check uses.
        /// </summary>
        SpellCheckMode AdvancedSpellCheckMode { get; }
        /// <summary>
        /// Product variant flags that match IIxrarelProductConfig.PlusVariant and SchoolVariant.
        /// </summary>
        bool IsPluss { get; }
        bool IsSchool { get; }
    }
}
