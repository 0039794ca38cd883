namespace Ixrarel.Windows.Common.Settings
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Net;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using System.Threading.Tasks;
	using Grpc.Auth;
	using Grpc.Core;
	using Grpc.Core.Utils;
	using IdentityModel.OidcClient;
	using Ixrarel.Windows.Logger;
	using Prilalio.Appsettings.V1Alpha2;
	using Microsoft.IdentityModel.Tokens;
	using Newtonsoft.Json;
	using System.Net.Http.Formatting;
	using System.IdentityModel.Tokens.Jwt;

	/// <summary>
	/// Reads, replaces and deletes this product's settings through the app-settings gRPC service.
	/// Each call authenticates with a token fetched from the license server, and the client is
	/// rebuilt whenever that token has expired.
	/// </summary>
	public class CloudSettingsManager
	{
		#region Methods and properties
		private IIxrarelProductConfig _config;

		private static readonly ILogger log = Logger.Current.Get(typeof(CloudSettingsManager));
		/// <summary>
		/// PEM root certificate that the gRPC channel trusts when the
		/// "cloudsettingsrootcertificates" app setting is empty. Every line ends with CRLF.
		/// </summary>
		public const string LetsEncryptCacertFakelerootx1 =
				"-----BEGIN CERTIFICATE-----\r\n" +
				"MIIFATCCAumgAwIBAgIRAKc9ZKBASymy5TLOEp57N98wDQYJKoZIhvcNAQELBQAw\r\n" +
				"GjEYMBYGA1UEAwwPRmFrZSBMRSBSb290IFgxMB4XDTE2MDMyMzIyNTM0NloXDTM2\r\n" +
				"MDMyMzIyNTM0NlowGjEYMBYGA1UEAwwPRmFrZSBMRSBSb290IFgxMIICIjANBgkq\r\n" +
				"hkiG9w0BAQEFAAOCAg8AMIICCgKCAgEA+pYHvQw5iU3v2b3iNuYNKYgsWD6KU7aJ\r\n" +
				"diddtZQxSWYzUI3U0I1UsRPTxnhTifs/M9NW4ZlV13ZfB7APwC8oqKOIiwo7IwlP\r\n" +
				"xg0VKgyz+kT8RJfYr66PPIYP0fpTeu42LpMJ+CKo9sbpgVNDZN2z/qiXrRNX/VtG\r\n" +
				"TkPV7a44fZ5bHHVruAxvDnylpQxJobtCBWlJSsbIRGFHMc2z88eUz9NmIOWUKGGj\r\n" +
				"EmP76x8OfRHpIpuxRSCjn0+i9+hR2siIOpcMOGd+40uVJxbRRP5ZXnUFa2fF5FWd\r\n" +
				"O0u0RPI8HON0ovhrwPJY+4eWKkQzyC611oLPYGQ4EbifRsTsCxUZqyUuStGyp8oa\r\n" +
				"aoSKfF6X0+KzGgwwnrjRTUpIl19A92KR0Noo6h622OX+4sZiO/JQdkuX5w/HupK0\r\n" +
				"A0M0WSMCvU6GOhjGotmh2VTEJwHHY4+TUk0iQYRtv1crONklyZoAQPD76hCrC8Cr\r\n" +
				"IbgsZLfTMC8TWUoMbyUDgvgYkHKMoPm0VGVVuwpRKJxv7+2wXO+pivrrUl2Q9fPe\r\n" +
				"Kk055nJLMV9yPUdig8othUKrRfSxli946AEV1eEOhxddfEwBE3Lt2xn0hhiIedbb\r\n" +
				"Ftf/5kEWFZkXyUmMJK8Ra76Kus2ABueUVEcZ48hrRr1Hf1N9n59VbTUaXgeiZA50\r\n" +
				"qXf2bymE6F8CAwEAAaNCMEAwDgYDVR0PAQH/BAQDAgEGMA8GA1UdEwEB/wQFMAMB\r\n" +
				"Af8wHQYDVR0OBBYEFMEmdKSKRKDm+iAo2FwjmkWIGHngMA0GCSqGSIb3DQEBCwUA\r\n" +
				"A4ICAQBCPw74M9X/Xx04K1VAES3ypgQYH5bf9FXVDrwhRFSVckria/7dMzoF5wln\r\n" +
				"uq9NGsjkkkDg17AohcQdr8alH4LvPdxpKr3BjpvEcmbqF8xH+MbbeUEnmbSfLI8H\r\n" +
				"sefuhXF9AF/9iYvpVNC8FmJ0OhiVv13VgMQw0CRKkbtjZBf8xaEhq/YqxWVsgOjm\r\n" +
				"dm5CAQ2X0aX7502x8wYRgMnZhA5goC1zVWBVAi8yhhmlhhoDUfg17cXkmaJC5pDd\r\n" +
				"oenZ9NVhW8eDb03MFCrWNvIh89DDeCGWuWfDltDq0n3owyL0IeSn7RfpSclpxVmV\r\n" +
				"/53jkYjwIgxIG7Gsv0LKMbsf6QdBcTjhvfZyMIpBRkTe3zuHd2feKzY9lEkbRvRQ\r\n" +
				"zbh4Ps5YBnG6CKJPTbe2hfi3nhnw/MyEmF3zb0hzvLWNrR9XW3ibb2oL3424XOwc\r\n" +
				"VjrTSCLzO9Rv6s5wi03qoWvKAQQAElqTYRHhynJ3w6wuvKYF5zcZF3MDnrVGLbh1\r\n" +
				"Q9ePRFBCiXOQ6wPLoUhrrbZ8LpFUFYDXHMtYM7P9sc9IAWoONXREJaO08zgFtMp4\r\n" +
				"8iyIYUyQAbsvx8oD2M8kRvrIRSrRJSl6L957b4AFiLIQ/GgV2curs0jje7Edx34c\r\n" +
				"idWw1VrejtwclobqNMVtG3EiPUIpJGpbMcJgbiLSmKkrvQtGng==\r\n" +
				"-----END CERTIFICATE-----\r\n";

		private DateTime TokenExpire { get; set; }
		/// <summary>
		/// Returns an empty string when there is no access token or the server does not answer 200.
		/// Throws when the body is not a readable JWT. On success it stores the token and its
		/// expiry.
		/// </summary>
		public async Task<string> GetTokenApiToken()
		{
			if (!string.IsNullOrEmpty(AccessToken))
			{
				var baseAddress = ConfigurationManager.AppSettings.Get("licenseserverbaseaddress");
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
					var url = baseAddress + "/api/LingapiToken";

					using (var response = client.GetAsync(url).Result)
					{
						if (response.StatusCode != HttpStatusCode.OK)
						{
							return string.Empty;
						}
						try
						{
							// The body arrives as a quoted JSON string, so the quotes are removed
							// before JwtSecurityToken parses the raw token.
							TokenResponse = response.Content.ReadAsStringAsync().Result.Replace("\"", "");
							var jwtTokenToken = new JwtSecurityToken(TokenResponse);
							// Kept in local time because every expiry check compares it with
							// DateTime.Now.
							this.TokenExpire = jwtTokenToken.ValidTo.ToLocalTime();
							return TokenResponse;
						}
						catch (Exception exp)
						{
							log.Warn("GetTokenApiToken exception",exp);
							throw;
						}
					}
				}
			}
			return string.Empty;
        }
		/// <summary>
		/// Static, so the most recent fetch by any instance is the token every instance sends.
		/// </summary>
		private static string TokenResponse { get; set; }
		private static string AccessToken { get; set; }

		/// <summary>
		/// Any failure while fetching the token or building the client is logged, not thrown, so
		/// AppSettingsClient can be null after construction.
		/// </summary>
		public CloudSettingsManager(IIxrarelProductConfig config, string accessToken, string apiKey = "")
		{
			_config = config;
			CloudClientApiKey = "YOUR_API_KEY";
			AccessToken = accessToken;
			try
			{
				// The result is not used; the call matters only because it fills TokenResponse and
				// TokenExpire.
				var response = GetTokenApiToken().Result;
				BuildClient();
			}
			catch (Exception exp)
			{
				log.Error(exp);
			}
        }

		private void BuildClient()
		{
			// Every call carries two credentials: the fetched token as a bearer credential and the
			// API key in an "x-api-key" header.
			var callCredentials = CallCredentials.Compose(
				GoogleGrpcCredentials.FromAccessToken(CloudSettingsManager.TokenResponse),
				ApiKeyCallCredentials.FromKey(CloudSettingsManager.CloudClientApiKey)
			);
			// The server and the root it is trusted by come from the app settings when given there.
			var rootCertificatesFile = ConfigurationManager.AppSettings.Get("cloudsettingsrootcertificates");
			// A configured root file is read relative to the application base directory.
			var creds = ChannelCredentials.Create(
				new SslCredentials(string.IsNullOrEmpty(rootCertificatesFile) ? LetsEncryptCacertFakelerootx1 : System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rootCertificatesFile))),
				callCredentials
			);
			AppsettingsServiceClientBuilder clientBuilder = new AppsettingsServiceClientBuilder()
			{
				Endpoint = ConfigurationManager.AppSettings.Get("cloudsettingsendpoint") ?? "appsettings.dev.example",
				ChannelCredentials = creds
			};
			AppSettingsClient = clientBuilder.Build();
		}
		/// <summary>
		/// Sets a new settings or modifies the current settings in the cloud
		/// </summary>
		/// <param name="settingsDictionary"></param>
		/// <returns></returns>
		public async Task<Settings> UpdateSettings(Dictionary<string, string> settingsDictionary)
		{
			try
			{
				// TokenExpire starts as DateTime.MinValue, so the first call always refreshes if
				// the constructor's fetch failed.
				if (this.TokenExpire < DateTime.Now)
				{
					await this.GetTokenApiToken();
					this.BuildClient();
				}
				// The current values are read before the delete so they can be merged and written
				// back as one set.
				var currentSettings = await this.GetSettings();
				await this.DeleteSettings();
				var changesMade = true;

				// Incoming keys overwrite existing ones; keys not in the dictionary keep their
				// current values.
				foreach (var newItem in settingsDictionary)
				{
					if (currentSettings.Values.ContainsKey(newItem.Key))
					{
						currentSettings.Values[newItem.Key] = newItem.Value;
					}
					else
					{
						currentSettings.Values.Add(newItem.Key, newItem.Value);
					}
				}



				if (changesMade)
				{
					// Revision 0 is sent because the stored record was deleted above, not the
					// revision that was read.
					currentSettings.Revision = 0;
					var req = new UpdateSettingsRequest()
					{
						Settings = currentSettings
					};
					var setting = await this.AppSettingsClient.UpdateSettingsAsync(req);
					
					
					return setting;
				}
				return currentSettings;
				
			}
			catch (Grpc.Core.RpcException e)
			{
				throw;
			}
		}

		/// <summary>
		/// MapField keys are unique, so Add never meets a duplicate. There is no await, so this
		/// completes synchronously.
		/// </summary>
		public async Task<Dictionary<TK,TV>> MapFieldToDictionary<TK, TV>(Google.Protobuf.Collections.MapField<TK,TV> val)
		{
			var dict = new Dictionary<TK, TV>();
			foreach (var kvp in val)
			{
				dict.Add(kvp.Key, kvp.Value);
			}
			return dict;
		}
		public async Task<Settings> GetSettings()
		{
			try
			{
				if (this.TokenExpire < DateTime.Now)
				{
					await this.GetTokenApiToken();
					this.BuildClient();
				}
				var req = new GetSettingsRequest()
				{
					Name = SettingsLocation
				};
				var setting = await AppSettingsClient.GetSettingsAsync(req);
				return setting;
			}
			catch (Grpc.Core.RpcException e)
			{
				throw e;
			}
		}
		/// <summary>
		/// For example, ProductName "Demo" gives "apps/Demo/settings".
		/// </summary>
		private string SettingsLocation => "apps/" + _config.ProductName + "/settings";

		public async Task DeleteSettings()
		{
			try
			{
				if (this.TokenExpire < DateTime.Now)
				{
					await this.GetTokenApiToken();
					this.BuildClient();
				}
				var req = new DeleteSettingsRequest()
				{
					Name = SettingsLocation
				};
				await AppSettingsClient.DeleteSettingsAsync(req);
			}
			catch (Grpc.Core.RpcException e)
			{
				throw e;
			}
		}


		/// <summary>
		/// Adds an "x-api-key" metadata entry to every call. A null key throws when the interceptor
		/// is created, not per call.
		/// </summary>
		public static class ApiKeyAuthInterceptor
		{
			/// <summary>
			/// Creates a <c>AsyncAuthInterceptor</c> that will add the specified API Key to Google API calls. Note that this
			/// should only be used with Google endpoints; it will leak the API key if used with other remote peers.
			/// </summary>
			/// <returns>The interceptor.</returns>
			/// <param name="key">The API Key to send on each call.</param>
			public static AsyncAuthInterceptor FromKey(string key)
			{
				GrpcPreconditions.CheckNotNull(key);
				return new AsyncAuthInterceptor(
					(authUri, metadata) =>
					{
						metadata.Add(new Metadata.Entry("x-api-key", key));
						return TaskUtils.CompletedTask;
					});
			}
		}
		/// <summary>
		/// Adds the same "x-api-key" header as ApiKeyAuthInterceptor.
		/// </summary>
		public static class SlimTokenInterceptor
		{
			/// <summary>
			/// Creates a <c>AsyncAuthInterceptor</c> that will add the specified API Key to Google API calls. Note that this
			/// should only be used with Google endpoints; it will leak the API key if used with other remote peers.
			/// </summary>
			/// <returns>The interceptor.</returns>
			/// <param name="key">The API Key to send on each call.</param>
			public static AsyncAuthInterceptor FromKey(string key)
			{
				GrpcPreconditions.CheckNotNull(key);
				return new AsyncAuthInterceptor(
					(authUri, metadata) =>
					{
						metadata.Add(new Metadata.Entry("x-api-key", key));
						return TaskUtils.CompletedTask;
					});
			}
		}
		public static class ApiKeyCallCredentials
		{
			/// <summary>
			/// Creates <c>CallCredentials</c> that will add the specified API Key to calls. Note that this
			/// should only be used with Google endpoints; it will leak the API key if used with other remote peers.
			/// </summary>
			/// <returns>The call credentials.</returns>
			/// <param name="key">The API Key to send on each call.</param>
			public static CallCredentials FromKey(string key)
			{
				return CallCredentials.FromInterceptor(ApiKeyAuthInterceptor.FromKey(key));
			}
		}

		/// <summary>
		/// Static, so it is shared by every instance; the constructor sets it each time.
		/// </summary>
		private static string CloudClientApiKey { get; set; }
		private AppsettingsServiceClient AppSettingsClient
		{ get; set; }
		#endregion
	}
}
