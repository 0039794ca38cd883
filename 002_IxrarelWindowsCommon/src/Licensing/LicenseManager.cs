/*
 * Manages a desktop product license held as a signed JWT. It requests tokens from a license server
 * for an activation code, a site key, a machine guid or a browser login, checks their claims, and
 * keeps them in files under the application data folder. Each activation path builds a Request,
 * sends it through GetToken with the server's signing certificate, passes the returned token to a
 * lazily created JwtTokenActivator, and then judges the claims on Thread.CurrentPrincipal with
 * LicenseActivationResultCheck before deciding whether to save the token. The signing certificate
 * is fetched from the server's JWKS endpoint and cached on disk as a fallback. LoadToken restores
 * a saved license at startup by refreshing login tokens through an OIDC client or re-requesting
 * legacy tokens by guid or activation code, and shared site keys are recorded once activated so
 * they are not applied again.
 */
using IdentityModel.OidcClient;
using Ixrarel.Authorization.Client;
using Ixrarel.Authorization.Common;
using Ixrarel.Authorization.Common.Requests;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Login;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Settings;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Ixrarel.Windows.Common.Licensing
{
    /// <summary>
    /// The only token-related object held in memory is the activator. Every token read and write
    /// goes through a fresh FileTokenPersistor, so the files are the state shared between calls.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// Created on the first ActivateToken call and reused afterwards, so the certificate it was
        /// built with stays fixed for the lifetime of this instance.
        /// </summary>
        JwtTokenActivator _jwtTokenActivator;
        private readonly IIxrarelProductConfig _ixrarelProductConfig;
        /// <summary>
        /// Passed to TokenRetriever with every request sent in GetToken.
        /// </summary>
        public const string ClientSecret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// GetUsername searches these three claim types in the order feidename, preferred_username,
        /// name. A claim set with neither preferred_username nor name counts as a legacy token.
        /// </summary>
        private const string PreferredUsernameClaimType = "preferred_username";
        private const string UsernameClaimType = "name";
        private const string FeideusernameClaimType = "feidename";
        /// <summary>
        /// Fallback JWKS path, used when the discovery document yields no jwks_uri.
        /// </summary>
        public const string ServerJwksUrlPart = "/.well-known/jwks";
        public const string ServerDiscoveryUrlPart = "/.well-known/openid-configuration";
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof(LicenseManager));

        /// <summary>
        /// Read once from app settings. Every server URL in this class is built by appending a path
        /// to this value.
        /// </summary>
        public static string LicenseServerBaseAddress = System.Configuration.ConfigurationManager.AppSettings["licenseserverbaseaddress"];

        /// <summary>
        /// LicenseManager constructor
        /// </summary>
        /// <param name="ixrarelProductConfig"></param>
        public LicenseManager(IIxrarelProductConfig ixrarelProductConfig)
        {
            _ixrarelProductConfig = ixrarelProductConfig;
            // The activator is built lazily because creating it fetches the server certificate
            // over the network.
            _jwtTokenActivator = null;
        }

        private void ActivateToken(string token)
        {
            if (_jwtTokenActivator == null)
            {
                _jwtTokenActivator = CreateJwtTokenActivator();
            }
            Log.Error("TE: ActivateToken");
            // Callers run LicenseActivationResultCheck only after this call, because that check
            // judges the claims on Thread.CurrentPrincipal rather than the token string.
            _jwtTokenActivator.Activate(token);
        }

        /// <summary>
        /// Use when browser login returns a successful result. The token is extracted 
        /// from the login result and used for activation against the license server.
        /// </summary>
        /// <param name="result">Browser login result</param>
        /// <returns> <see cref="LicenseActivationResult"/> </returns>
        public LicenseActivationResult ActivateWithLoginResult(LoginResult result)
        {
            try
            {
                string loginToken = result.AccessToken;

                // Activation runs before anything is saved, so a token whose activation throws
                // never reaches license.lic, and the method returns an error result instead.
                ActivateToken(loginToken);

                LicenseActivationResult licenseActivationResultCheck = LicenseActivationResultCheck();

                // The access token is saved whatever the check returned. A login whose claims give
                // ValidAddonKey or an error code still leaves its token on disk; only an exception
                // prevents the save.
                GetTokenPeristor().Save(loginToken);

                // The refresh and identity tokens are written only when the login supplied them;
                // otherwise any existing file is left as it was.
                if (!String.IsNullOrEmpty(result.RefreshToken))
                {
                    GetTokenPersistorRefreshToken().Save(result.RefreshToken);
                }

                if (!String.IsNullOrEmpty(result.IdentityToken))
                {
                    GetTokenPeristorIdentityToken().Save(result.IdentityToken);
                }

                return licenseActivationResultCheck;
            }
            catch (Exception ex)
            {
                Log.Error("Activation for " + result.User + " failed", ex);

                //hack to detect if the current password is too new (generating a token before its creation)
                if (ex.ToString().Contains(@"IDX10222"))
                {
                    return LicenseActivationResult.WrongDateOnComputer;
                }

                return LicenseActivationResult.ExceptionDuringActivation;
            }
        }

        /// <summary>
        /// Activates the license key
        /// </summary>
        /// <param name="key"> The full product activation key from the registration email </param>
        /// <exception cref="Exception"> Throws on http communication errors </exception>
        /// <returns> Activation result as an int
        /// 0 = OK
        /// -1 = Exception occurred during activation
        /// </returns>
        public LicenseActivationResult Activate(string key)
        {
            try
            {
                // Trimming lets a key pasted with surrounding spaces pass the local
                // ActivationCode.VerifyActivationCode check, which runs before any network call.
                key = key.Trim();
                if (!ActivationCode.VerifyActivationCode(key))
                {
                    return LicenseActivationResult.WrongActivationCode;
                }
                ITokenPersistor tokenPersistor = GetTokenPeristor();

                //pass on claims from current token, if exists!
                string tokenValue = tokenPersistor.Read();

                string guidFromToken = null;

                // When a token is already saved, its ixrarel.guid claim goes into the request's
                // Guid field. With no saved token, Guid stays null. If validating the saved token
                // throws, the catch below returns ExceptionDuringActivation.
                if (!string.IsNullOrEmpty(tokenValue))
                {
                    guidFromToken = GetGuidFromToken(tokenValue);
                }

                Request req = GetActivateDesktopWithGuidRequest(key, guidFromToken);
                var token = GetToken(req);

                ActivateToken(token);

                var res = LicenseActivationResultCheck();

                // Only a Success token is persisted. A failed attempt leaves the previous license
                // file untouched, although the failed token has already been activated.
                if (res == LicenseActivationResult.Success)
                {
                    tokenPersistor.Save(token);
                }

                // Success, TooManyActivations and WrongAppIdActivation end here. Any other result,
                // such as WrongActivationCode or ValidAddonKey, retries the same key as a site
                // license. Example: the regular check gives WrongActivationCode and the site
                // attempt gives ExceptionDuringActivation, so WrongActivationCode is returned. If
                // the site attempt gives Success, Success is returned instead.
                switch (res)
                {
                    case LicenseActivationResult.Success:
                    case LicenseActivationResult.TooManyActivations:
                    case LicenseActivationResult.WrongAppIdActivation:
                        return res;
                    default:
                        LicenseActivationResult siteLicenseRes = ActivateSiteLicense(key);
                        if (siteLicenseRes == LicenseActivationResult.Success || siteLicenseRes == LicenseActivationResult.WrongAppIdSite)
                        {
                            return siteLicenseRes;
                        }
                        return res; // return result from regular activation code, since site failed
                }  
            }
            catch (Exception ex)
            {
                Log.Error("Activation failed", ex);

                //hack to detect if the current password is too new (generating a token before its creation)
                if (ex.ToString().Contains(@"IDX10222"))
                {
                    return LicenseActivationResult.WrongDateOnComputer;
                }

                return LicenseActivationResult.ExceptionDuringActivation;
            }

        }


        /// <summary>
        /// Activates the license key
        /// </summary>
        /// <param name="key"> The full product activation key from the registration email </param>
        /// <exception cref="Exception"> Throws on http communication errors </exception>
        /// <returns> Activation result as an int
        /// 0 = OK
        /// -1 = Exception occurred during activation
        /// </returns>
        public LicenseActivationResult ActivateSiteLicense(string key)
        {
            try
            {
                key = key.Trim();
                if (!ActivationCode.VerifyActivationCode(key))
                {
                    return LicenseActivationResult.WrongActivationCode;
                }

                ITokenPersistor tokenPersistor = GetTokenPeristor();

                //pass on claims from current token, if exists!
                string tokenValue = tokenPersistor.Read();

                // Both values stay empty when no token is saved, and GetActivateSiteLicenseRequest
                // then leaves the matching request fields unset.
                var priorActivationCode = string.Empty;
                var guidForAnalytics = string.Empty;

                if (!string.IsNullOrEmpty(tokenValue))
                {
                    priorActivationCode = GetActivationCode(tokenValue);
                    // Passing false means this lookup never generates and saves a new guid file.
                    // It returns an empty string when the saved token, its subject and the guid
                    // file all give nothing.
                    guidForAnalytics = GetGuidForAnalytics(false);
                }

                Request req = GetActivateSiteLicenseRequest(key, priorActivationCode, guidForAnalytics);
                var token = GetToken(req);

                ActivateToken(token);

                var res = LicenseActivationResultCheck();

                if (res == LicenseActivationResult.Success)
                {
                    tokenPersistor.Save(token);

                    // On success the trimmed key is appended to SharedLicActivated.txt, which
                    // ActivateSharedLicense and IsSharedLicense later read.
                    SaveActivatedSharedLicenseKey(key);
                }

                return res;
            }
            catch (Exception ex)
            {
                Log.Error("Activation failed (site license)", ex);
                // Every exception, including one raised while validating the saved token, maps to
                // ExceptionDuringActivation here. Activate's clock-related mapping is not applied.
                return LicenseActivationResult.ExceptionDuringActivation;
            }
        }



        /// <summary>
        /// Activates the license key
        /// </summary>
        /// <exception cref="Exception"> Throws on http communication errors </exception>
        /// <returns> Activation result as an int
        /// 0 = OK
        /// -1 = Exception occurred during activation
        /// </returns>
        public LicenseActivationResult ActivateByGuid(string guid, bool ignoreErrorAndAaveToken = false)
        {
            try
            {
                Request req = GetActivateRequestByGuid(guid);
                ITokenPersistor tokenPersistor = GetTokenPeristor();

                var token = GetToken(req);

                ActivateToken(token);

                LicenseActivationResult licenseActivationResultCheck = LicenseActivationResultCheck();
                // With ignoreErrorAndAaveToken set, the token is saved even when its claims report
                // an error. The failing result is still returned to the caller.
                if (licenseActivationResultCheck == LicenseActivationResult.Success || ignoreErrorAndAaveToken)
                {
                    tokenPersistor.Save(token);
                }
                return licenseActivationResultCheck;
            }
            catch (Exception ex)
            {
                Log.Error("Activation of GUID " + guid + " failed", ex);
                return LicenseActivationResult.ExceptionDuringActivation;
            }

        }

        /// <summary>
        /// Classifies a claim set without touching thread state. The order is fixed: empty list,
        /// then any ixrarel.errorcode claim, then a missing ixrarel.productvariant claim, then the
        /// product config's main-variant test. A null argument makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        public LicenseActivationResult LicenseActivationResultCheckTestable(IEnumerable<Claim> claims)
        {

            var claimsList = claims as IList<Claim> ?? claims.ToList(); // assign to avoid multiple iterations

            if (claimsList.IsEmpty())
            {
                return LicenseActivationResult.EmptyClaimsList;
            }

            if (claimsList.Any(e => e.Type.Equals("ixrarel.errorcode")))
            {
                // Only the first error-code claim is logged, but the tests below search all
                // error-code claims.
                Log.Error("Claim contains error code: " + claimsList.First(e => e.Type.Equals("ixrarel.errorcode")).Value);

                // Matching is by substring, and the first test that hits wins. Example: a value
                // "TOO_MANY_ACTIVATIONS for box" gives TooManyActivations. A claim containing both
                // "WRONG_PARAMETER activationcode" and "TOO_MANY_ACTIVATIONS" gives
                // WrongActivationCode, because that test comes first.
                if (claimsList.Any(e => e.Type.Equals("ixrarel.errorcode") && e.Value.Contains(@"WRONG_PARAMETER activationcode")))
                {
                    return LicenseActivationResult.WrongActivationCode;
                }

                if (claimsList.Any(e => e.Type.Equals("ixrarel.errorcode") && e.Value.Contains(@"TOO_MANY_ACTIVATIONS")))
                {
                    return LicenseActivationResult.TooManyActivations;
                }
                if (claimsList.Any(e => e.Type.Equals("ixrarel.errorcode") && e.Value.Contains(@"WRONG_APP_ID_ACTIVATION")))
                {
                    return LicenseActivationResult.WrongAppIdActivation;
                }
                if (claimsList.Any(e => e.Type.Equals("ixrarel.errorcode") && e.Value.Contains(@"WRONG_APP_ID_SITE")))
                {
                    return LicenseActivationResult.WrongAppIdSite;
                }
                if (claimsList.Any(e => e.Type.Equals("ixrarel.errorcode") && e.Value.Contains(@"LICENSE_NOT_FOUND guid")))
                {
                    return LicenseActivationResult.LicenseNotFoundForGuid;
                }
                // An error code that matches none of the known markers is reported as
                // WrongActivationCode.
                return LicenseActivationResult.WrongActivationCode;
            }

            if (!claimsList.Any(e => e.Type == "ixrarel.productvariant"))
            {
                return LicenseActivationResult.WrongActivationCode;
            }

            // Variant claims exist, but none belongs to the main product, so the key unlocks only
            // an add-on.
            if (!_ixrarelProductConfig.HasMainProductVariantInClaims(claimsList))
            {
                return LicenseActivationResult.ValidAddonKey;

            }

            return LicenseActivationResult.Success;
        }

        public static string MapActivationResultToMessage(LicenseActivationResult res, IIxrarelProductConfig config)
        {
            // Starts from the generic key-error text, and each matching branch below replaces it.
            // Success, WrongActivationCode, EmptyClaimsList and LicenseNotFoundForGuid therefore
            // all return that generic text. Texts are looked up in the current localization each
            // call.
            string msg = Localization.TranslationSource.Instance["StartupWizardActivationKeyError"];

            if (res == LicenseActivationResult.TooManyActivations)
            {
                msg = Localization.TranslationSource.Instance["StartupWizardActivationKeyTooManyActivations"];
            }
            if (res == LicenseActivationResult.ValidAddonKey)
            {
                msg = Localization.TranslationSource.Instance["StartupWizardActivationKeyValidForAddon"];
            }
            if (res == LicenseActivationResult.ExceptionDuringActivation)
            {
                msg = Localization.TranslationSource.Instance["StartupWizardActivationExceptionMessage"];
            }
            if (res == LicenseActivationResult.WrongAppIdActivation)
            {
                // For this result and WrongDateOnComputer, string.Format inserts
                // config.ProductName into the localized template. The other texts are used as
                // stored.
                msg = string.Format(Localization.TranslationSource.Instance["StartupWizardActivationWrongAppIdActivation"], config.ProductName);
            }
            if (res == LicenseActivationResult.WrongAppIdSite)
            {
                msg = Localization.TranslationSource.Instance["StartupWizardActivationWrongAppIdSite"];
            }
            if (res == LicenseActivationResult.WrongDateOnComputer)
            {
                msg = string.Format(Localization.TranslationSource.Instance["StartupWizardActivationWrongDateOnComputer"], config.ProductName);
            }

            return msg;
        }

        /// <summary>
        /// A claim set is legacy when it has neither a preferred_username nor a name claim. With no
        /// argument, the current thread's claims are judged. An empty claim list therefore counts
        /// as legacy.
        /// </summary>
        public bool IsLegacyTokenLoaded(IEnumerable<Claim> claimsListToUse = null)
        {
            var claimsList = GetClaimsListToUse(claimsListToUse);

            return !claimsList.Any(e => e.Type.Equals(PreferredUsernameClaimType))
                   && !claimsList.Any(e => e.Type.Equals(UsernameClaimType));

        }

        public bool IsLegacyToken(string token)
        {
            // The cached certificate file is preferred here. ValidateToken returns null for a
            // string that is not in JWT form, and reading Claims on that null throws;
            // IsLegacyTokenOnDisk catches this.
            var claimsPrincipal = ValidateToken(token, GetServerCertificate(false));

            return IsLegacyTokenLoaded(claimsPrincipal.Claims);
        }

        /// <summary>
        /// Determines whetner legacy token is used
        /// </summary>
        /// <returns></returns>
        public bool IsLegacyTokenOnDisk()
        {
            try
            {
                // Any failure, including a missing file or a token that does not validate, is
                // reported as not legacy.
                var token = GetTokenPeristor().Read();

                if (!string.IsNullOrEmpty(token))
                {
                    return IsLegacyToken(token);
                }
            }
            catch (Exception)
            {
                //intentionally ignored
            }

            return false;
        }

        /// <summary>
        /// Returns true if token is a short lived token. 
        /// </summary>
        /// <returns></returns>
        public bool IsShortDemoToken()
        {
            // Reads license-type claims from the current thread's principal, not from the token on
            // disk.
            var claimsManager = new Ixrarel.Authorization.Client.ClaimsManager((ClaimsPrincipal)Thread.CurrentPrincipal);
            var claims = claimsManager.GetIxrarelClaims("ixrarel.licensetype");

            if (claims.Any())
            {
                // Returns true only when some claim is DEMO and none is FULL, TUDOR or LOAN,
                // compared without regard to case. Example: DEMO alone gives true, DEMO with full
                // gives false, and no license-type claims gives false.
                return claims.Any(e => "DEMO".Equals(e.LicenseType, StringComparison.InvariantCultureIgnoreCase))
                    && !claims.Any(e => "FULL".Equals(e.LicenseType, StringComparison.InvariantCultureIgnoreCase))
                    && !claims.Any(e => "TUDOR".Equals(e.LicenseType, StringComparison.InvariantCultureIgnoreCase))
                    && !claims.Any(e => "LOAN".Equals(e.LicenseType, StringComparison.InvariantCultureIgnoreCase));
            }

            return false;

        }

        private static List<Claim> GetClaimsListToUse(IEnumerable<Claim> claimsListToUse)
        {
            // The thread principal is read and cast even when an override is supplied, so the
            // current principal must be a non-null ClaimsPrincipal for this method to succeed in
            // either case.
            var claimsList = ((ClaimsPrincipal)Thread.CurrentPrincipal).Claims.ToList();
            if (claimsListToUse != null)
            {
                claimsList = claimsListToUse.ToList();
            }
            return claimsList;
        }

        public string GetFeideUsernameFromTokenOnDisk()
        {
            try
            {
                // The saved token is validated against the cached certificate. No token on disk,
                // or any failure, gives an empty string.
                var token = GetTokenPeristor().Read();

                if (!string.IsNullOrEmpty(token))
                {
                    var claimsPrincipal = ValidateToken(token, GetServerCertificate(false));
                    return GetFeideUsername(claimsPrincipal.Claims);
                }
            }
            catch (Exception)
            {
                //intentionally ignored
            }

            return string.Empty;
        }

        public string GetFeideUsername(IEnumerable<Claim> claimsListToUse)
        {
            try
            {
                // A null argument yields null through the ?. chain rather than an empty string. A
                // list without a feidename claim makes First throw, which is turned into an empty
                // string below.
                return claimsListToUse?.First(e => e.Type.Equals(FeideusernameClaimType)).Value;
            }
            catch (Exception)
            {
                //intentionally ignored
            }

            return string.Empty;
        }

        /// <summary>
        /// Pass in claimsListToUse if you want to get the username from another set of claims than the one on this thread
        /// </summary>
        /// <param name="claimsListToUse">optional claims</param>
        /// <returns></returns>
        public string GetUsername(IEnumerable<Claim> claimsListToUse = null)
        {
            var claimsList = GetClaimsListToUse(claimsListToUse);

            // When the thread holds a legacy token and no override was passed, no lookup is made
            // and an empty string results.
            if (IsLegacyTokenLoaded() && claimsListToUse == null)
            {
                //do nothing
            }
            else
            {
                try
                {
                    // Each First throws when its claim is absent, so the catches step through
                    // feidename, then preferred_username, then name. Example: a list holding only
                    // preferred_username and name claims returns the preferred_username value.
                    return claimsList.First(e => e.Type.Equals(FeideusernameClaimType)).Value;
                }
                catch (Exception) { }
                try
                {
                    return claimsList.First(e => e.Type.Equals(PreferredUsernameClaimType)).Value;
                }
                catch (Exception) { }
                try
                {
                    return claimsList.First(e => e.Type.Equals(UsernameClaimType)).Value;
                }
                catch (Exception) { }
            }
            return string.Empty;
        }

        public LicenseActivationResult LicenseActivationResultCheck()
        {
            // Runs the claim classification on Thread.CurrentPrincipal. On Success it repeats the
            // product-variant checks through ClaimsManager's Ixrarel claim lookup, which can still
            // change the result to WrongActivationCode or ValidAddonKey.
            var res = LicenseActivationResultCheckTestable(((ClaimsPrincipal)Thread.CurrentPrincipal).Claims);
            if (res == LicenseActivationResult.Success)
            {
                var claimsManager = new Ixrarel.Authorization.Client.ClaimsManager();
                var claims = claimsManager.GetIxrarelClaims("ixrarel.productvariant");
                if (!claims.Any())
                {
                    return LicenseActivationResult.WrongActivationCode;
                }
                if (!_ixrarelProductConfig.HasMainProductVariantInClaims(claimsManager))
                {
                    return LicenseActivationResult.ValidAddonKey;
                }
            }
            return res;
        }

        /// <summary>
        /// Deactivates the license
        /// </summary>
        /// <exception cref="Exception"> Throws on http communication errors </exception>
        public bool Deactivate()
        {
            try
            {
                ITokenPersistor tokenPersistor = GetTokenPeristor();

                // The saved token's activation code is sent in a DeactivateDesktopRequest, built
                // by ActivateDesktopRequest, together with this machine's box id.
                var token = tokenPersistor.Read();
                var actCode = GetActivationCode(token);

                Request req = ActivateDesktopRequest(actCode);
                token = GetToken(req);
                // The token returned for the deactivation replaces the saved license and becomes
                // the active token. A null token leaves both as they were, and the method still
                // returns true.
                if (token != null)
                {
                    tokenPersistor.Save(token);
                    ActivateToken(token);
                }
            }
            catch (Exception e)
            {
                Log.Error("Deactivation failed", e);
                // Only an exception gives false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the saved token's ixrarel.guid claim. A token without that claim gives null. No
        /// token, or a validation that throws, gives an empty string.
        /// </summary>
        public string GetIxrarelGuid()
        {
            var token = GetTokenPeristor().Read();
            if (!string.IsNullOrEmpty(token))
            {
                try
                {
                    return GetGuidFromToken(token);
                }
                catch (Exception e)
                {
                    Log.Debug(e);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks for a machine guid in this order: the saved token's ixrarel.guid claim, its
        /// subject claim, then the guid.generated file. These sources are consulted only when a
        /// license token is on disk. With no token, when all three are empty, or after an
        /// exception, a new guid is generated and written to guid.generated if generateNewGuid is
        /// true, replacing any earlier one.
        /// </summary>
        public string GetGuidForAnalytics(bool generateNewGuid = true)
        {
            var token = GetTokenPeristor().Read();
            if (!string.IsNullOrEmpty(token))
            {
                try
                {
                    // Old Ixrarel token
                    var guid = GetGuidFromToken(token);
                    if (!string.IsNullOrEmpty(guid))
                    {
                        return guid;
                    }
                    // Feide token
                    var guidsub = GetGuidSubFromToken(token);
                    if (!string.IsNullOrEmpty(guidsub))
                    {
                        return guidsub;
                    }
                    // From file
                    var guidFile = GetTokenPersistorGeneratedGuid().Read();
                    if (!string.IsNullOrEmpty(guidFile))
                    {
                        return guidFile;
                    }
                }
                catch (Exception e)
                {
                    Log.Debug(e);
                }
            }

            if (generateNewGuid)
            {
                string generatedGuid = Guid.NewGuid().ToString();
                GetTokenPersistorGeneratedGuid().Save(generatedGuid);
                return generatedGuid;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when no token is saved or validation throws, and null when the
        /// token has no ixrarel.activationcode claim.
        /// </summary>
        public string GetActivationCode()
        {
            var token = GetTokenPeristor().Read();
            if (!string.IsNullOrEmpty(token))
            {
                try
                {
                    return GetActivationCode(token);
                }
                catch (Exception e)
                {
                    Log.Debug(e);
                }
            }

            return string.Empty; 
        }

        public string GetToken()
        {
            // Returns the raw file contents without validating them.
            return GetTokenPeristor().Read();
        }

        public string GetIdentityToken()
        {
            return GetTokenPeristorIdentityToken().Read();
        }

        public string GetLicenseType()
        {
            var token = GetTokenPeristor().Read();
            if (!string.IsNullOrEmpty(token))
            {
                try
                {
                    return GetLicenseType(token);
                }
                catch (Exception e)
                {
                    Log.Debug(e);
                }

            }

            return string.Empty;
        }

        private string GetLicenseType(string token)
        {
            var claimsPrincipal = ValidateToken(token, GetServerCertificate(false));

            var claimsManager = new Ixrarel.Authorization.Client.ClaimsManager(claimsPrincipal);
            // Each license-type claim contributes its type, or Full when the type is empty, and
            // the parts are joined by underscores. Example: claims DEMO and an empty type give
            // DEMO_Full. No claims give an empty string.
            var claims = claimsManager.GetIxrarelClaims("ixrarel.licensetype");

            // Join all license types. For example: FULL_SHORT or DEMO_FULL_SHORT
            return string.Join("_", claims.Select(e => string.IsNullOrEmpty(e.LicenseType) ? "Full" : e.LicenseType));
        }


        private string GetActivationCode(string token)
        {
            // The token readers here validate with GetServerCertificate(false). That prefers the
            // cached certificate file but still contacts the server on every call.
            var claimsPrincipal = ValidateToken(token, GetServerCertificate(false));

            var claimsManager = new Ixrarel.Authorization.Client.ClaimsManager(claimsPrincipal);
            // Only the first activation-code claim is used; null comes back when there is none.
            var activationCodeClaim = claimsManager.GetIxrarelClaims("ixrarel.activationcode").FirstOrDefault();

            return activationCodeClaim?.Value;
        }

        public string GetGuidFromToken(string token)
        {
            var claimsPrincipal = ValidateToken(token, GetServerCertificate(false));

            var claimsManager = new Ixrarel.Authorization.Client.ClaimsManager(claimsPrincipal);
            var guidClaim = claimsManager.GetIxrarelClaims("ixrarel.guid").FirstOrDefault();

            return guidClaim?.Value;
        }

        public string GetGuidSubFromToken(string token)
        {
            var claimsPrincipal = ValidateToken(token, GetServerCertificate(false));
            // JwtSecurityTokenHandler maps the JWT sub claim to this name-identifier claim type by
            // default, so this returns the token's subject.
            var guidSubClaim = claimsPrincipal.Claims.FirstOrDefault(c => c.Type.Equals("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier"));
            return guidSubClaim?.Value;
        }

        /// <summary>
        /// Validates the key certificate received from the server
        /// </summary>
        /// <param name="userToken">Not including "bearer " prefix</param>
        /// <exception cref="Exception">Throws on verification failure (and for other reasons)</exception>
        private ClaimsPrincipal ValidateToken(string userToken, X509Certificate2 cert)
        {

            JwtSecurityTokenHandler tokenHandler1 = new JwtSecurityTokenHandler();

            if (((SecurityTokenHandler)tokenHandler1).CanReadToken(userToken))
            {
                SecurityToken securityToken;
                // Issuer, audience, lifetime and signing-key checks are switched off, so the
                // result rests on the token's signature matching the supplied certificate. An
                // expired token is still accepted.
                TokenValidationParameters tokenValidationParameters = new TokenValidationParameters()
                {
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = false,
                    ValidateIssuerSigningKey = false,
                    IssuerSigningKeyResolver = new IssuerSigningKeyResolver((text, token, id, tokenValidationParameter) =>
                    {
                        return new List<SecurityKey>()
                            {
                            new X509SecurityKey(cert)
                            };
                    })
                };
                // Throws when the signature does not match or the token is malformed. The out
                // token is not used.
                return tokenHandler1.ValidateToken(userToken, tokenValidationParameters, out securityToken);
            }

            // Returned for a string that the handler cannot read as a JWT; callers that read
            // Claims on it then throw.
            return null;
        }

        /// <summary>
        /// Loads the key from file (if it exists)
        /// </summary>
        /// <returns>False on failure</returns>
        public bool LoadToken()
        {
            try
            {
                ITokenPersistor tokenPersistor = GetTokenPeristor();
                var loadedToken = tokenPersistor.Read();
                if (string.IsNullOrEmpty(loadedToken))
                {
                    return false;
                }

                // The guid and activation code are taken from the saved token before a refresh can
                // replace it, because the legacy branch needs them for its server requests.
                try
                {
                    //load from services
                    var guidFromToken = GetGuidFromToken(loadedToken);
                    var activationCode = GetActivationCode(loadedToken);

                    // Try refresh loaded access token first
                    if (!IsLegacyToken(loadedToken))
                    {
                        // A non-legacy token is renewed with the saved refresh token through the
                        // OIDC client, without contacting the license server.
                        var client = OidcClientFactory.Create();

                        ITokenPersistor refreshTokenPeristor = GetTokenPersistorRefreshToken();

                        // Synchronously wait on result
                        var refreshTaskResult = client.RefreshTokenAsync(refreshTokenPeristor.Read());
                        // Wait returns after ten seconds even if the task is unfinished, and
                        // Result then blocks until the task ends. A faulted task surfaces as the
                        // AggregateException caught below.
                        refreshTaskResult.Wait(10000);
                        var result = refreshTaskResult.Result;
                        

                        if (!result.IsError)
                        {
                            // On success both the refresh token and the access token are replaced
                            // on disk, and the new access token is the one activated at the end.
                            refreshTokenPeristor.Save(result.RefreshToken);
                            //client requested a new access token (you should store this)  
                            tokenPersistor.Save(result.AccessToken);
                            loadedToken = result.AccessToken;
                        }
                        else
                        {
                            // An error result returns false at once, without activating any token.
                            return false;
                        }
                    }
                    else
                    {
                        // Before the first re-request for a legacy token, license.lic is copied to
                        // license.prelogin; later calls keep that first copy.
                        BackupLegacyTokenOnce(); 

                        Request req = GetActivateRequestByGuid(guidFromToken);
                        ClaimsPrincipal claimsPrincipal;
                        loadedToken = GetToken(req, out claimsPrincipal);
                        // The guid-based token is saved before its claims are checked. On the
                        // error path below, the file therefore holds the token that carries the
                        // error claim unless the activation-code retry succeeds.
                        tokenPersistor.Save(loadedToken);

                        //If activation fails, try activation code!
                        var hasError = claimsPrincipal.Claims.Any(c => c.Type.Equals("ixrarel.errorcode"));
                        if (hasError)
                        {
                            if (string.IsNullOrEmpty(activationCode))
                            {
                                return false; //no activation code available
                            }

                            Log.Error("Get claims by guid failed, trying activation code");

                            // The retry uses the activation code read from the original token. Its
                            // result is saved only when it carries no error claim.
                            Request reqByActCode = GetActivateDesktopRequestByActivationCode(activationCode);
                            loadedToken = GetToken(reqByActCode, out claimsPrincipal);

                            //If it fails again, give up!
                            hasError = claimsPrincipal.Claims.Any(c => c.Type.Equals("ixrarel.errorcode"));
                            if (hasError)
                            {
                                Log.Error("Get claims by activation code also failed...");
                                return false;
                            }

                            tokenPersistor.Save(loadedToken);
                        }
                    }

                }
                catch (AggregateException aggEx)
                {
                    // Network and parse failures are logged but not returned. Control falls
                    // through, and the last value of loadedToken, possibly the original saved
                    // token, is activated and checked.
                    Log.Error("Could not retrieve token from server", aggEx);

                    if (aggEx.InnerException is HttpRequestException)
                    {
                        Log.Error("Could not connect to server (HttpRequestException)", aggEx.InnerException);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Could not load license from server", ex);
                }

                //Take the, possibly new, loaded token, activate the client, and return the success/failure Result!
                ActivateToken(loadedToken);
                // Returns true only for a Success classification; ValidAddonKey and every error
                // give false.
                return LicenseActivationResultCheck() == LicenseActivationResult.Success;
            }
            catch (Exception e)
            {
                // Reached when reading the file, activating the token or checking its claims
                // throws.
                Log.Warn("Load of license failed", e);
                return false;
            }
        }

        /// <summary>
        /// Refreshed the login token without checking activation rights
        /// </summary>
        /// <returns>False on failure</returns>
        public bool RefreshLoginTokenWithoutActivation()
        {
            try
            {
                try
                {
                    // Unlike LoadToken, the token's legacy status is not checked and nothing is
                    // activated; only the token files change.
                    var client = OidcClientFactory.Create();

                    ITokenPersistor refreshTokenPeristor = GetTokenPersistorRefreshToken();

                    // Synchronously wait on result
                    var refreshTaskResult = client.RefreshTokenAsync(refreshTokenPeristor.Read());
                    refreshTaskResult.Wait(10000);
                    var result = refreshTaskResult.Result;

                    // Only an IsError result gives false. Exceptions raised during the refresh are
                    // logged by the inner handlers, and the method still returns true.
                    if (!result.IsError)
                    {
                        refreshTokenPeristor.Save(result.RefreshToken);
                        //client requested a new access token (you should store this)  
                        GetTokenPeristor().Save(result.AccessToken);
                    }
                    else
                    {
                        return false;
                    }

                }
                catch (AggregateException aggEx)
                {
                    Log.Error("Could not retrieve token from server", aggEx);

                    if (aggEx.InnerException is HttpRequestException)
                    {
                        Log.Error("Could not connect to server (HttpRequestException)", aggEx.InnerException);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Could not load license from server", ex);
                }
            }
            catch (Exception e)
            {
                Log.Warn("Refresh failed", e);
                return false;
            }

            return true;
        }

        public string GetBackupLicenseFileName()
        {
            // The file name is appended to the application data folder with no separator added, as
            // with the other license file names below.
            return LicenseFolder + "license.prelogin";
        }
        
        void BackupLegacyTokenOnce()
        {
            try
            {
                if (!File.Exists(GetBackupLicenseFileName()))
                {
                    // Overwrite is allowed but is only reached when no backup exists. A missing
                    // license.lic or an IO error is logged at debug level and ignored.
                    File.Copy(GetLicenseFileName(), GetBackupLicenseFileName(), true);
                }
            }
            catch (Exception ex)
            {

                Log.Debug("BackupLegacyTokenOnce", ex);
            }
        }

        public string SharedLicenseFilePath { get
            {
                // The path is built from the common application data folder, then the product's
                // CommonDataFolder, then license.shl.
                var commonPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                var sharableFolderName = _ixrarelProductConfig.CommonDataFolder; // Same as common assets folder
                return commonPath + @"\" + sharableFolderName + "\\license.shl";
            } }

        public string SharedLicActivatedFilePath { get
            {
                // Per-application record of site keys activated on this machine, written by
                // SaveActivatedSharedLicenseKey.
                return _ixrarelProductConfig.ApplicationDataFolder + "\\SharedLicActivated.txt";
            } }

        public bool SharedLicActivatedFileExists
        {
            get
            {
                return File.Exists(SharedLicActivatedFilePath);
            }
        }

        /// <summary>
        /// Only existence is tested; the content is not read.
        /// </summary>
        public bool ShareLiceFileExistss { get { return File.Exists(SharedLicenseFilePath); } }

        /// <summary>
        /// Get the shared key content
        /// </summary>
        /// <returns></returns>
        public string GetSharedLicenseFileContent() {
            // A missing file or a read error both give an empty string. The content is returned
            // untrimmed.
            if (!System.IO.File.Exists(SharedLicenseFilePath))
            {
                return string.Empty;
            }

            try
            {
                return System.IO.File.ReadAllText(SharedLicenseFilePath);
            }
            catch (Exception)
            {

                return string.Empty;
            }
        }

        /// <summary>
        /// Should installatino wizard or activatin form be disabled?
        /// </summary>
        public bool IsSharedLicense { get
            {
                // True when a shared key file exists or when some site key was activated here
                // earlier.
                return ShareLiceFileExistss || SharedLicActivatedFileExists;
            } }



        private void SaveActivatedSharedLicenseKey(string key)
        {
            try
            {
                // A newline before and after each key keeps entries apart for the substring test
                // in ActivateSharedLicense. Write errors are ignored.
                System.IO.File.AppendAllText(SharedLicActivatedFilePath, System.Environment.NewLine + key + System.Environment.NewLine);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Activatoin shared license key (with safety: activate only once! won't intefere with user)
        /// </summary>
        /// <returns>Was a shared license key activated?</returns>
        public bool ActivateSharedLicense()
        {
            if (!System.IO.File.Exists(SharedLicenseFilePath))
            {
                return false;
            }

            try
            {
                var key = GetSharedLicenseFileContent();

                // A key is skipped when its text appears anywhere in the activated-keys file, so a
                // shared key is applied once per machine even if license.shl stays in place.
                if (System.IO.File.Exists(SharedLicActivatedFilePath) && System.IO.File.ReadAllText(SharedLicActivatedFilePath).Contains(key))
                {
                    Log.Warn("Skipping shared license activation because it is listed in: " + SharedLicActivatedFilePath);
                    return false;
                }

                // The refresh and reload below run whether or not the site activation succeeded,
                // and their results are ignored. The return value reflects the site activation
                // alone.
                var isSharedLicenseActivated = ActivateSiteLicense(key) == LicenseActivationResult.Success;
                RefreshLoginTokenWithoutActivation();
                LoadToken();
                return isSharedLicenseActivated;

            }
            catch (Exception)
            {

                return false;
            }

        }


        /// <summary>
        /// Retrieves a new e rsponse
        /// </summary>
        /// <param name="request">Contains parameters like guid and activation code</param>
        /// <returns>A token received from the server</returns>
        private string GetToken(Request request)
        {
            // Same request, with the returned claims principal discarded.
            return GetToken(request, out _);
        }

        /// <summary>
        /// Retrieves a new e rsponse
        /// </summary>
        /// <param name="request">Contains parameters like guid and activation code</param>
        /// <param name="claimsPrincipal">Out - The claims principal of the token</param>
        /// <returns>A token received from the server</returns>
        private string GetToken(Request request, out ClaimsPrincipal claimsPrincipal)
        {
            IgnoreMissingRootCertificate();
            // Each request first installs the TLS callback. It then goes through TokenRetriever
            // with the client secret and a signing key made from the server certificate; this path
            // prefers a fresh download and caches it to disk.
            var tr = TokenRetriever.Create(LicenseServerBaseAddress, request, ClientSecret, new List<SecurityKey>() { new X509SecurityKey(GetServerCertificate()) });

            // Returns the token string and, through the out parameter, the claims it carries.
            return tr.Retrieve(out claimsPrincipal);
        }


        public static void IgnoreMissingRootCertificate()
        {

            // Appends a handler that accepts a TLS certificate only when there are no policy
            // errors. Because it uses +=, each call adds another handler to the process-wide
            // ServicePointManager.
            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }


        /// <summary>
        /// The deprecated create request method
        /// </summary>
        /// <param name="activationCode"></param>
        /// <param name="priorActivationCode"></param>
        /// <returns></returns>
        [Obsolete("Use CreateActivateRequestWithGuid Instead")]
        private Request GetActivateDesktopRequest(string activationCode, string priorActivationCode)
        {
            // Request form without a guid. PriorActivationCode is set only when non-empty.
            var req = new ActivateDesktopRequest()
            {
                RequestType = "ActivateDesktopRequest",
                AppId = _ixrarelProductConfig.LicensingScopeConstant,
                ActivationCode = activationCode,
                BoxId = GetBoxId()
            };

            if (!string.IsNullOrEmpty(priorActivationCode))
            {
                req.PriorActivationCode = priorActivationCode;
            }

            return req;
        }

        private Request GetActivateDesktopWithGuidRequest(string activationCode, string guid)
        {
            // Guid may be null when no token was saved. AppId comes from the product's licensing
            // scope, and BoxId identifies this machine.
            var req = new ActivateDesktopWithGuidRequest()
            {
                RequestType = "ActivateDesktopWithGuidRequest",
                AppId = _ixrarelProductConfig.LicensingScopeConstant,
                ActivationCode = activationCode,
                BoxId = GetBoxId(),
                Guid = guid
            };

            return req;
        }

        private Request GetActivateSiteLicenseRequest(string activationCode, string priorActivationCode, string guid)
        {
            // Unlike the desktop requests, this one carries no BoxId. The prior activation code
            // and guid are added only when non-empty.
            var req = new ActivateSiteLicenseRequest()
            {
                RequestType = "ActivateSiteLicenseRequest",
                AppId = _ixrarelProductConfig.LicensingScopeConstant,
                ActivationCode = activationCode,
            };

            if (!string.IsNullOrEmpty(priorActivationCode))
            {
                req.PriorActivationCode = priorActivationCode;
            }

            if (!string.IsNullOrEmpty(guid))
            {
                req.Guid = guid;
            }

            return req;
        }
        /// <summary>
        /// Creates a deactivation request for this computer
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        private Request ActivateDesktopRequest(string activationCode)
        {
            // Deactivation request used by Deactivate, pairing the activation code with this
            // machine's box id.
            var req = new DeactivateDesktopRequest
            {
                RequestType = "DeactivateDesktopRequest",
                AppId = _ixrarelProductConfig.LicensingScopeConstant,
                ActivationCode = activationCode,
                BoxId = GetBoxId()
            };
            return req;
        }

        /// <summary>
        /// Creates a request for desktop claims by activation code
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        private Request GetActivateDesktopRequestByActivationCode(string activationCode)
        {
            // Second LoadToken attempt for legacy tokens, sent when the guid request returned an
            // error claim.
            var req = new GetDesktopClaimsByActivationCodeRequest
            {
                RequestType = "GetDesktopClaimsByActivationCodeRequest",
                AppId = _ixrarelProductConfig.LicensingScopeConstant,
                ActivationCode = activationCode,
                BoxId = GetBoxId()
            };

            return req;
        }

        /// <summary>
        /// Creates a request for desktop claims by guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private Request GetActivateRequestByGuid(string guid)
        {
            // Requests the product's school variant by guid. ActivateByGuid and the first legacy
            // attempt in LoadToken use it.
            var req = new GetDesktopClaimsByGuidRequest
            {
                RequestType = "GetDesktopClaimsByGuidRequest",
                AppId = _ixrarelProductConfig.LicensingScopeConstant,
                ProductVariant = _ixrarelProductConfig.SchoolVariant,
                Guid = guid,
                BoxId = GetBoxId()
            };
            return req;
        }

        public static string GetBoxId()
        {
            // The hard-disk number is used when available. Otherwise the MAC address of the first
            // up network interface with a non-empty address is used, and null results when there
            // is none.
            var hdNumber = SystemInfoHelper.GetHDNumber();
            Log.Error("Debug: HD ID: " + hdNumber);
            if (!string.IsNullOrEmpty(hdNumber))
            {
                return hdNumber;
            }
            var networkId = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                                                                          .Where(nic => nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                                                                          .Select(nic => nic.GetPhysicalAddress().ToString())
                                                                          .FirstOrDefault(e => !string.IsNullOrEmpty(e));
            Log.Error("Debug: Network ID: " + networkId);
            return networkId;
        }

        /// <summary>
        /// GetLicenseFolderName
        /// </summary>
        private string LicenseFolder
        {
            get
            {
                String appdataFolder = _ixrarelProductConfig.ApplicationDataFolder;
                // Creates the application data folder on first access, so later file writes into
                // it do not fail on a missing directory.
                if (!Directory.Exists(appdataFolder))
                {
                    Directory.CreateDirectory(appdataFolder);
                }
                return appdataFolder;
            }
        }

        public string GetLicenseFileName()
        {
            return LicenseFolder + "license.lic";
        }

        public string GetRefreshTokenFileName()
        {
            return LicenseFolder + "license.rfr";
        }

        public string GetIdentityTokenFileName()
        {
            return LicenseFolder + "license.ident";
        }

        public string GetGeneratedGuidFilename()
        {
            // Holds the guid generated by GetGuidForAnalytics.
            return LicenseFolder + "guid.generated";
        }

        /// <summary>
        /// Delete file silently if it exists. Used for deleting token at logout
        /// </summary>
        /// <param name="filePath"></param>
        private void DeleteFileSilentlyIfItExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception) { }
            }
        }

        public void DeleteLicenseFile()
        {
            // Removes the access, identity and refresh token files. The guid.generated file, the
            // legacy backup and the cached certificate remain.
            DeleteFileSilentlyIfItExists(GetLicenseFileName());
            DeleteFileSilentlyIfItExists(GetIdentityTokenFileName());
            DeleteFileSilentlyIfItExists(GetRefreshTokenFileName());
        }

        private ITokenPersistor GetTokenPeristor()
        {
            // A new persistor per call carries no cached state, so each Read sees the current file
            // contents.
            return new FileTokenPersistor(GetLicenseFileName());
        }

        private ITokenPersistor GetTokenPersistorRefreshToken()
        {
            return new FileTokenPersistor(GetRefreshTokenFileName());
        }

        private ITokenPersistor GetTokenPeristorIdentityToken()
        {
            return new FileTokenPersistor(GetIdentityTokenFileName());
        }

        private ITokenPersistor GetTokenPersistorGeneratedGuid()
        {
            return new FileTokenPersistor(GetGeneratedGuidFilename());
        }

        private JwtTokenActivator CreateJwtTokenActivator()
        {
            // Building the activator fetches the certificate with the server preferred, which also
            // refreshes the cached file.
            return new JwtTokenActivator(GetServerCertificate());
        }

        /// <summary>
        /// Gets the path for the cached certificate from server
        /// </summary>
        public string CachedJwksCertFileName
        {
            // Unlike the license files, this path inserts a backslash between the folder and the
            // file name.
            get { return CachedJwksCertDirectory + @"\cachedJwksCert.cer"; }
        }

        /// <summary>
        /// Gets the path for the folder containing the cached certificate from server
        /// </summary>
        public string CachedJwksCertDirectory
        {
            get
            {
                return _ixrarelProductConfig.CommonApplicationDataFolder;
            }
        }

        private X509Certificate2 GetServerCertificate(bool tryFromServerFirst = true)
        {
            // The server is queried on every call whatever the flag; the flag only decides which
            // of the two certificates wins.
            var certFromServer = GetCertFromServer();
            X509Certificate2 certFromFile = null;

            try
            {
                certFromFile = new X509Certificate2(CachedJwksCertFileName);
            }
            catch (Exception e)
            {
                Log.Warn("Can't load cert from a file: " + CachedJwksCertFileName, e);
            }

            // Server first: a downloaded certificate is returned and cached to disk, and failing
            // that the file copy is used. File first: the cached copy wins, and the server copy is
            // only a fallback that is not cached. When both are missing, null is returned.
            if (tryFromServerFirst)
            {
                if (certFromServer == null)
                {
                    Log.Warn("Loading of certificate from server failed. Trying to use it from file");
                    return certFromFile;
                }
                else
                {
                    SaveCertificateToFileSystem(certFromServer);
                    return certFromServer;
                }
            }
            else
            {
                if (certFromFile == null)
                {
                    Log.Warn("Loading of certificate from file failed. Trying to use it from server");
                    return certFromServer;
                }
                else
                {
                    return certFromFile;
                }
            }
        }

        private string GetDiscoveryUrl()
        {
            try
            {
                IgnoreMissingRootCertificate();

                // Returns the JWKS address named by jwks_uri in the OpenID discovery document. Any
                // failure or an empty value falls back to the base address plus /.well-known/jwks.
                string discoveryUrl = LicenseServerBaseAddress + ServerDiscoveryUrlPart;

                using (var client = new HttpClient())
                using (var response = client.GetAsync(discoveryUrl).Result)
                using (var content = response.Content)
                {
                    // Blocking on Result wraps asynchronous failures in AggregateException, which
                    // the catch below logs at debug level.
                    string json = content.ReadAsStringAsync().Result;
                    dynamic discoveryParameters = JsonConvert.DeserializeObject(json);

                    string jwts_uri = discoveryParameters.jwks_uri;
                    if (!string.IsNullOrEmpty(jwts_uri))
                    {
                        return jwts_uri;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Debug("Exception when loading certificate from server", ex);
            }

            return LicenseServerBaseAddress + ServerJwksUrlPart;
      
        }

        private X509Certificate2 GetCertFromServer()
        {
            X509Certificate2 certBo = null;
            try
            {
                IgnoreMissingRootCertificate();

                string discoveryUrl = GetDiscoveryUrl();

                using (var client = new HttpClient())
                using (var response = client.GetAsync(discoveryUrl).Result)
                using (var content = response.Content)
                {

                    string json = content.ReadAsStringAsync().Result;
                    dynamic data = JsonConvert.DeserializeObject(json);
                    // Takes the first entry of the first key's x5c array, a base64 DER
                    // certificate. A missing field, an HTTP failure or bad encoding is logged at
                    // debug level and yields null.
                    string base64Cert = data.keys.First.x5c.First.Value;
                    byte[] raw = Convert.FromBase64String(base64Cert);

                    certBo = new X509Certificate2(raw);
                }
            }
            catch (Exception ex)
            {
                Log.Debug("Exception when loading certificate from server", ex);
            }

            return certBo;
        }

        private void SaveCertificateToFileSystem(X509Certificate2 cert)
        {
            try
            {
                if (!Directory.Exists(CachedJwksCertDirectory))
                {
                    Directory.CreateDirectory(CachedJwksCertDirectory);
                }
                // Exports the certificate alone, with no private key, and overwrites any earlier
                // cache. Failures are logged, not thrown.
                File.WriteAllBytes(CachedJwksCertFileName, cert.Export(X509ContentType.Cert));
            }
            catch (Exception e)
            {
                Log.Warn("Error caching server certificate", e);
            }

        }

    }
}
