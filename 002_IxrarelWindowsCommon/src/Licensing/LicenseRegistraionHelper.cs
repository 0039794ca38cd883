/*
 * Registers users and demo installations with the license server over HTTP, and reads back
 * registration records. Each request builds its own HttpClient and gets a Basic authorization
 * header from AddAuthenticationHeader. It then calls a path under
 * LicenseManager.LicenseServerBaseAddress and blocks on .Result for the reply. RegisterUser and
 * ChangeOrResendEmail both build a Registration and share RegisterImpl, which turns the reply into
 * a LicenseRegistrationResult. The other two public methods turn failed requests into an empty
 * RegistrationActivation or an empty string instead of throwing.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Ixrarel.Authorization.Common;
using Ixrarel.Authorization.Common.DTO;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.Licensing
{
    public class LicenseRegistraionHelper
    {
        private readonly IIxrarelProductConfig _ixrarelProductConfig;

        public LicenseRegistraionHelper(IIxrarelProductConfig ixrarelProductConfig)
        {
            _ixrarelProductConfig = ixrarelProductConfig;
        }

        /// <summary>
        /// Sets Basic authentication on the client's default headers. The user name is the
        /// product's licensing scope, and the password is what Security.Sha256 returns for a fixed
        /// string. It has to run before the request is sent.
        /// </summary>
        private void AddAuthenticationHeader(HttpClient httpClient)
        {
            httpClient.DefaultRequestHeaders.Authorization =
                new BasicAuthenticationHeaderValue(_ixrarelProductConfig.LicensingScopeConstant, Security.Sha256("<license-client-secret>"));
        }

        public LicenseRegistrationResult RegisterUser(string activationKey, string email, string phone)
        {
            var registration = new Registration
            {
                Email = email,
                Phone = phone,
                ActivationCode = activationKey
            };

            return RegisterImpl(registration);
        }

        /// <summary>
        /// Takes the same RegisterImpl path as RegisterUser, with Phone left at its default.
        /// </summary>
        public LicenseRegistrationResult ChangeOrResendEmail(string activationKey, string email)
        {
            Log.Debug("ChangeOrResendEmail called. email='" + email + "'");
            var registration = new Registration
            {
                Email = email,
                ActivationCode = activationKey
            };

            return RegisterImpl(registration);
        }

        private LicenseRegistrationResult RegisterImpl(Registration registration)
        {
            // Starts as Failure, so every path that neither hits the email conflict nor gets the
            // code echoed back returns Failure, including a caught exception.
            var result = LicenseRegistrationResult.Failure;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    AddAuthenticationHeader(httpClient);

                    using (var response = httpClient.PostAsJsonAsync(LicenseManager.LicenseServerBaseAddress + "/api/registration/", registration).Result)
                    using (var content = response.Content)
                    {
                        // A 400 whose reason phrase contains EMAIL_ALREADY_EXISTS is the only case
                        // that gives EmailAlreadyExists. It is checked before the body is read, so
                        // that body is never parsed.
                        if (response.StatusCode == HttpStatusCode.BadRequest && response.ReasonPhrase.Contains("EMAIL_ALREADY_EXISTS"))
                        {
                            Log.Debug("RegisterImpl returing EmailAlreadyExists");
                            return LicenseRegistrationResult.EmailAlreadyExists;
                        }

                        var response_string = content.ReadAsAsync<string>().Result;
                        // Success requires the body, read as a JSON string, to equal the
                        // activation code that was sent. A null body string throws inside the try
                        // and also ends as Failure.
                        if (response_string.Equals(registration.ActivationCode))
                        {
                            result = LicenseRegistrationResult.Success;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug("Exception thrown when registering user:", e);
            }

            Log.Debug($"RegisterImpl returing {result}");
            return result;
        }

        /// <summary>
        /// A non-OK status and any exception both return a fresh RegistrationActivation, so the
        /// return value does not tell a failed call apart from an empty record.
        /// </summary>
        public RegistrationActivation GetRegistration(string activationKey)
        {
            using (var httpClient = new HttpClient())
            {
                try
                {
                    AddAuthenticationHeader(httpClient);
                    using (var response = httpClient.GetAsync(LicenseManager.LicenseServerBaseAddress + "/api/registration/" + activationKey).Result)
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            return new RegistrationActivation();
                        }
                        return response.Content.ReadAsAsync<RegistrationActivation>().Result;
                    }
                }
                catch (Exception)
                {
                    return new RegistrationActivation();
                }
            }
        }

        /// <summary>
        /// Posts a DemoRegistration tagged with LicenseManager.GetBoxId and returns the response
        /// body read as a string, whatever the status code. An exception is logged at error level
        /// and gives an empty string.
        /// </summary>
        public string RegisterDemoAndGetActivationKey(string firstName, string lastName, string email, string phone, string postcode,
            string contactRoleId, string organizationName, string productVariant, string lastActivationCode)
        {
            var registration = new DemoRegistration()
            {
                Email = email,
                FirstName = firstName,
                LastName = lastName,
                OrganizationName = organizationName,
                ContactRoleId = contactRoleId,
                Phone = phone,
                BoxId = LicenseManager.GetBoxId(),
                ProductVariantShortName = productVariant,
                PriorActivationCode = lastActivationCode
            };

            try
            {
                using (var httpClient = new HttpClient())
                {
                    AddAuthenticationHeader(httpClient);

                    using (var response = httpClient.PostAsJsonAsync(LicenseManager.LicenseServerBaseAddress + "/api/demoregistration/", registration).Result)
                    {
                        return response.Content.ReadAsAsync<string>().Result;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception thrown when registering demo:", e);
            }

            return string.Empty;
        }

        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof(LicenseRegistraionHelper));
    }
}
