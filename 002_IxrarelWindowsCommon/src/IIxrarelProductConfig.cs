/*
 * Per-product settings contract: file and folder locations, product and language-pack variant
 * names, the client id, the licensing scope, and checks of a user's claims for the main product
 * variant.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;

namespace Ixrarel.Windows.Common
{
    public interface IIxrarelProductConfig
    {
        bool IsDebug { get; }
        string SettingsPath { get; }
        string BehaviourRulesFileName { get; }
        /// <summary>
        /// Returned as a List, so callers receive a collection they can modify.
        /// </summary>
        List<BehaviourRule> DefaultBehaviourRules { get; }
        string CommonDataFolder { get; }
        string CommonApplicationDataFolder { get; }
        string ApplicationDataFolder { get; }
        string ProductName { get; }
        string PlusVariant { get; }
        string SchoolVariant { get; }
        string ImageSource { get; }
        string ReleaseNotesFileName { get; }
        string NorwegianPackVariant { get; }
        string EnglishPackVariant { get; }
        string GermanPackVariant { get; }
        string SpanishPackVariant { get; }
        string FrenchPackVariant { get; }
        string UserSettingsFileName { get; }
        string ClientId { get; }
        /// <summary>
        /// Together with the next member, these two overloads answer the same question, one from a
        /// raw claim list and the other through an IClaimsManager.
        /// </summary>
        bool HasMainProductVariantInClaims(IEnumerable<Claim> claims);
        bool HasMainProductVariantInClaims(IClaimsManager claimsManager);
        bool ShouldExitStartupWizardAfterActivation(IClaimsManager claimsManager);
        string LicensingScopeConstant { get; }
        [Obsolete("WA-755 applications use same color scheme from now. Do not use this.")]
        string ThemeAccentColorName { get; }
    }
}
