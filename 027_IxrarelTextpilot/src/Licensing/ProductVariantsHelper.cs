using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Textpilot.Licensing
{
    /// <summary>
    /// Textpilot's variants: the Pluss variant (TEXTPILOTPLUSS claim) turns the extended features
    /// on, the School variant (TEXTPILOTSKOLE) keeps the plain set.
    /// </summary>
    public class ProductVariantsHelper : ProductVariantsBaseHelper
    {
        private static readonly ILogger Log = Logger.Current.Get(typeof(ProductVariantsHelper));

        public ProductVariantsHelper(IIxrarelProductConfig ixrarelProductConfig, IClaimsManager claimsManager)
            : base(ixrarelProductConfig, claimsManager)
        {
            if (!ixrarelProductConfig.HasMainProductVariantInClaims(claimsManager))
            {
                Log.Error("Incorrect token: main product claims are not defined.");
            }
        }

        public override string ProductName => _ixrarelProductConfig.ProductName;

        public override bool IsAnyMainProductEnabled => _ixrarelProductConfig.HasMainProductVariantInClaims(_claimsManager);

        public override bool IsPluss => _claimsManager.HasClaim("ixrarel.productvariant", _ixrarelProductConfig.PlusVariant);

        public override bool IsSchool => _claimsManager.HasClaim("ixrarel.productvariant", _ixrarelProductConfig.SchoolVariant);

        public override bool IsAddreplacementButtonAvaliable => IsPluss;
        public override bool AreDialectsEnabled => IsPluss;
        public override bool IsOverlayReadingWindowEnabled => IsPluss;
        public override bool IsGrammarCheckEnabled => IsPluss;
        public override bool IsExtendedSpellerEnabled => IsPluss;
        public override bool PhoneVoicesEnabled => true;
        public override bool ReplacementsEnabled => true;
        public override bool SpeechWhileTypingEnabled => true;
        public override bool SuggestionsReadingEnabled => true;
        public override bool ActivationActionsEnabled => true;
        public override bool DeactivationActionsEnabled => true;

        /// <summary>
        /// The path is relative, so it resolves against the process's current directory.
        /// </summary>
        public override string QuickGuidePath => @".\QuickGuideHtml\Quick_guide_TP.html";
        public override SpellCheckMode AdvancedSpellCheckMode => IsPluss ? SpellCheckMode.AdvancedSpellCheck : SpellCheckMode.Default;
    }
}
