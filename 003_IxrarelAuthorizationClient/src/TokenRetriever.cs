/*
 * Requests an access token from a token server using the client credentials grant, then validates
 * the returned JWT against configured issuers and audiences and the supplied security keys. Create
 * is the public entry point. Subclasses can replace the server call and the token handler through
 * the virtual members. Retrieve without arguments runs the same path and discards the principal.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Collections.Generic;
using System.Configuration;
using System.Web;

namespace Ixrarel.Authorization.Client
{
	using System.Collections.Specialized;
	using System.Net.Http;

	using IdentityModel.Client;

	using Common.Requests;

	using Microsoft.IdentityModel.Tokens;

	public class TokenRetriever : ITokenRetriever
	{
		protected readonly string baseAddress;
		protected readonly string clientSecret;
		protected readonly IEnumerable<SecurityKey> securityKeys;
		protected IRequest request;

		protected TokenRetriever(string baseAddress, Request request, string clientSecret, IEnumerable<SecurityKey> securityKeys)
		{
			this.baseAddress = baseAddress;
			this.clientSecret = clientSecret;
			this.request = request;
			this.securityKeys = securityKeys;
		}

		/// <summary>
		/// Fails at creation, rather than at the first Retrieve, when the base address is not an
		/// absolute URI.
		/// </summary>
		public static ITokenRetriever Create(string baseAddress, Request request, string clientSecret, IEnumerable<SecurityKey> securityKeys)
		{
			// Validate base-address is a valid URL
			new Uri(baseAddress);
			return new TokenRetriever(baseAddress, request, clientSecret, securityKeys);
		}

		public string Retrieve(out ClaimsPrincipal claimsPrincipal)
		{
			var tokenResponse = GetTokenFromServer();

			// An error response becomes an HttpException that carries the response status code,
			// and its message includes the request, the error text and the reason.
			if (tokenResponse.IsError)
			{
				throw new HttpException(
					(int)tokenResponse.HttpStatusCode,
					string.Format(
						"Received an error response when making the token request {0}. The call returned error = \"{1}\", reason = \"{2}\", and status code = \"{3}\"",
						request,
						tokenResponse.Error,
						tokenResponse.HttpErrorReason,
						tokenResponse.HttpStatusCode));
			}

			// Validation runs before the token is returned, so an invalid token throws and the
			// caller never receives it.
			claimsPrincipal = ValidateToken(tokenResponse.AccessToken);

			return tokenResponse.AccessToken;
		}

		public ClaimsPrincipal ValidateToken(string jwt)
		{
			var securityTokenHandler = GetSecurityTokenHandler();

			// Unlike JwtTokenActivator, an unreadable token throws here instead of yielding null.
			if (!securityTokenHandler.CanReadToken(jwt))
			{
				throw new SecurityTokenValidationException($"Could not read the token with content {jwt}");
			}

			return securityTokenHandler.ValidateToken(jwt, GetTokenValidationParameters(), out _);
		}

		public string Retrieve()
		{
			return Retrieve(out _);
		}

		protected virtual TokenResponse GetTokenFromServer()
		{
			// Blocks on the asynchronous call through Result. The endpoint is the base address
			// plus /connect/token, the client id is the encoded request, and the scope is its
			// AppId.
			using (var client = new HttpClient())
			{
				return client.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
				{
					Address = $"{baseAddress}/connect/token",
					ClientId = RequestEncoder.Encode(request),
					ClientSecret = clientSecret,
					Scope = request.AppId
				}).Result;
			}
		}

		protected virtual string GetAppId()
		{
			return request.AppId;
		}

		protected virtual ISecurityTokenValidator GetSecurityTokenHandler()
		{
			return new JwtSecurityTokenHandler();
		}

		private TokenValidationParameters GetTokenValidationParameters()
		{
			var tokenValidationParametersFromConfig = GetTokenValidationParametersFromConfig();

			var audienceSplit = tokenValidationParametersFromConfig.Get("ValidAudience").Split(';');

			var issuerSplit = tokenValidationParametersFromConfig.Get("ValidIssuer").Split(';');

			// Any key identifier resolves to the whole supplied key set. Audiences and issuers
			// come from semicolon-separated configuration values, and 20 minutes of clock skew are
			// allowed.
			return new TokenValidationParameters
			{
				ValidAudiences = audienceSplit,
				ValidIssuers = issuerSplit,
				ValidateIssuerSigningKey = false,
				ClockSkew = System.TimeSpan.FromMinutes(20),
				IssuerSigningKeyResolver = (token, securityToken, identifier, validationParameters) => securityKeys
			};
		}

		private static NameValueCollection GetTokenValidationParametersFromConfig()
		{
			var section = ConfigurationManager.GetSection("TokenValidationParameters") as NameValueCollection;
			
			if (section == null)
			{
				throw new ConfigurationErrorsException("Could not find any configuration values for \"TokenValidationParameters\" in the current configuration context.");
			}

			return section;
		}
	}
}
