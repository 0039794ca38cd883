/*
 * Holds the product configuration as a singleton and decides whether the startup wizard closes
 * after activation. The Plus and School variants are registered as the main variants. The wizard
 * exits unless the user's claims include the Plus variant.
 */
using System.Collections.Generic;
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common;

namespace Ixrarel.Textpilot
{
    public class TextpilotProductConfig : ProgramProductConfig
    {
        /// <summary>
        /// The private constructor means Instance is the only object of this type.
        /// </summary>
        private TextpilotProductConfig()
        {
            _mainProductsVariantNames = new List<string> { PlusVariant, SchoolVariant };
        }

        public override bool IsDebug => false;

        public override bool ShouldExitStartupWizardAfterActivation(IClaimsManager claimsManager)
        {
            // For example, a user who holds only the School variant claim gets true here, so the
            // wizard exits after activation.
            return !claimsManager.HasClaim("ixrarel.productvariant", PlusVariant);
        }

        public static readonly IIxrarelProductConfig Instance = new TextpilotProductConfig();
    }
}
