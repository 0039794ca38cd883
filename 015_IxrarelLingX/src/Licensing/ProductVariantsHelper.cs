/*
 * Fixes the feature set of this product variant. The product name comes from the injected config,
 * and the main-product check is re-evaluated against the claims on every read. The remaining flags
 * are constants: all are true except IsSchool. The constructor only logs an error when the claims
 * lack a main product variant and still completes, so callers must check IsAnyMainProductEnabled
 * themselves.
 */
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Logger;

namespace Ixrarel.LingX.Licensing
{
    public class ProductVariantsHelper : ProductVariantsBaseHelper
    {
        private static readonly ILogger Log = Logger.Current.Get(typeof(ProductVariantsHelper));

        public ProductVariantsHelper(IIxrarelProductConfig ixrarelProductConfig, IClaimsManager claimsManager)
            : base(ixrarelProductConfig, claimsManager)
        {
            // The check runs once here for logging and again on each IsAnyMainProductEnabled read,
            // so a later change in claims is seen there.
            if (!ixrarelProductConfig.HasMainProductVariantInClaims(claimsManager))
            {
                Log.Error("Incorrect token: main product claims are not defined.");
            }
        }

        public override string ProductName => _ixrarelProductConfig.ProductName;

        public override bool IsAnyMainProductEnabled => _ixrarelProductConfig.HasMainProductVariantInClaims(_claimsManager);

        public override bool IsAddreplacementButtonAvaliable => true;

        public override bool AreDialectsEnabled => true;

        public override bool IsOverlayReadingWindowEnabled => true;

        public override bool IsGrammarCheckEnabled => true;

        public override bool IsExtendedSpellerEnabled => true;
        public override bool PhoneVoicesEnabled => true;
        public override bool ReplacementsEnabled => true;
        public override bool SpeechWhileTypingEnabled => true;
        public override bool SuggestionsReadingEnabled => true;
        public override bool ActivationActionsEnabled => true;
        public override bool DeactivationActionsEnabled => true;

        /// <summary>
        /// A path starting with ".\" is resolved against the process's current directory, not the
        /// executable's folder.
        /// </summary>
        public override string QuickGuidePath => @".\QuickGuideHtml\Quick_guide_LX.html";
        public override SpellCheckMode AdvancedSpellCheckMode => SpellCheckMode.AdvancedSpellCheck;
        public override bool IsPluss => true;
        public override bool IsSchool => false;
    }
}
