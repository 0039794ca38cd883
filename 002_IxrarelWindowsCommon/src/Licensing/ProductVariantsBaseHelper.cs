/*
 * Base class for product-specific licensing helpers. Subclasses supply the abstract feature flags
 * and product facts, while this class answers editor, confusables and OCR questions straight from
 * the claims manager. It also holds the variant-name pieces that ProductVariantDisplayInfo's
 * literals are built from, and the static lookup for a variant's translated name. The constructor
 * stores both arguments as given; the claim properties call _claimsManager with no null check.
 */
using System.Globalization;
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;

namespace Ixrarel.Windows.Common.Licensing
{
    public abstract class ProductVariantsBaseHelper : ILicensingHelper
    {
        public const string EnabledClaimValue = "Enabled";
        public const string AnalyticsClaimType = "ixrarel.analytics";

        public const string TextpilotNorwegianDictionaryVariant = "TEXTPILOTNORSKORDBOKBMNN";
        public const string TextpilotEnglishDictionaryVariant = "TEXTPILOTENGELSKORDBOKUK";

        /// <summary>
        /// Variant names join a language prefix with one of these suffixes; for example,
        /// TextpilotGermanVariantsPrefix + DictionaryVariantSuffix is TEXTPILOTTYSKORDBOK.
        /// </summary>
        public const string DictionaryVariantSuffix = "ORDBOK";
        public const string ReadWriteVariantSuffix = "LESEOGSKRIVESTOTTE";

        public const string TextpilotGermanVariantsPrefix = "TEXTPILOTTYSK";
        public const string TextpilotSpanishVariantsPrefix = "TEXTPILOTSPANSK";
        public const string TextpilotFrenchVariantsPrefix = "TEXTPILOTFRANSK";

        protected readonly IIxrarelProductConfig _ixrarelProductConfig;
        /// <summary>
        /// Not readonly, so a subclass may replace it after construction; every claim property
        /// reads it at call time.
        /// </summary>
        protected IClaimsManager _claimsManager;

        public abstract bool IsPluss { get; }
        public abstract bool IsSchool { get; }
        public abstract string ProductName { get; }
        public abstract bool IsAddreplacementButtonAvaliable { get; }
        public abstract bool IsAnyMainProductEnabled { get; }
        public abstract bool AreDialectsEnabled { get; }
        public abstract bool IsOverlayReadingWindowEnabled { get; }
        public abstract bool IsGrammarCheckEnabled { get; }
        public abstract bool IsExtendedSpellerEnabled { get; }
        public abstract bool PhoneVoicesEnabled { get; }
        public abstract bool ReplacementsEnabled { get; }
        public abstract bool SpeechWhileTypingEnabled { get; }
        public abstract bool SuggestionsReadingEnabled { get; }
        public abstract bool ActivationActionsEnabled { get; }
        public abstract bool DeactivationActionsEnabled { get; }
        public abstract string QuickGuidePath { get; }
        public abstract SpellCheckMode AdvancedSpellCheckMode { get; }

        public bool IsEditorEnabled => _claimsManager.HasClaim("ixrarel.editor", EnabledClaimValue);

        public bool IsConfusablesEnabled => _claimsManager.HasClaim("ixrarel.confusables", EnabledClaimValue);

        /// <summary>
        /// Per-culture checks use the culture name as the claim value, for example nb-NO. This is
        /// separate from the "Enabled" value that IsConfusablesEnabled checks on the same claim
        /// type.
        /// </summary>
        public bool IsConfusablesEnabledForCulture(CultureInfo culture) =>
            _claimsManager.HasClaim("ixrarel.confusables", culture.Name);

        public bool IsOcrEnabledForCulture(CultureInfo culture) =>
            _claimsManager.HasClaim("ixrarel.ocr", culture.Name);

        /// <summary>
        /// The translation key is the claim value followed by VariantName, so every variant needs
        /// its own entry in the translation source.
        /// </summary>
        public static string GetLocalizedProductVariantName(string claimValue)
        {
            return TranslationSource.Instance[claimValue + "VariantName"];
        }

        public ProductVariantsBaseHelper(IIxrarelProductConfig ixrarelProductConfig, IClaimsManager claimsManager)
        {
            _claimsManager = claimsManager;
            _ixrarelProductConfig = ixrarelProductConfig;
        }
    }
}
