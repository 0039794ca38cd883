/*
 * Validates a JWT against the issuers and audiences in the TokenValidationParameters configuration
 * section and against the single certificate given at construction. It then either installs the
 * resulting principal on the current thread or returns it. The configuration section is read again
 * on every call.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using Ixrarel.Authorization.Common;
using Microsoft.IdentityModel.Tokens;

namespace Ixrarel.Authorization.Client
{
	public class JwtTokenActivator
	{
		private readonly X509Certificate2 validationCertificate;

		public JwtTokenActivator(X509Certificate2 validationCertificate)
		{
			this.validationCertificate = validationCertificate;
		}

		public void Activate(string validToken)
		{
			var securityTokenHandler = GetSecurityTokenHandler();

			// A token that cannot be read leaves the current principal unchanged, while a readable
			// token that fails validation throws from ValidateToken.
			if (securityTokenHandler.CanReadToken(validToken))
			{
				Thread.CurrentPrincipal = securityTokenHandler.ValidateToken(validToken, GetTokenValidationParameters(), out _);
			}
		}

		public ClaimsPrincipal GetPrincipalOfToken(string validToken)
		{
			var securityTokenHandler = GetSecurityTokenHandler();

			// A token that cannot be parsed as a JWT returns null instead of throwing.
			return securityTokenHandler.CanReadToken(validToken)
					? securityTokenHandler.ValidateToken(validToken, GetTokenValidationParameters(), out _)
					: null;
		}

		private TokenValidationParameters GetTokenValidationParameters()
		{
			var tokenValidationParametersFromConfig = GetTokenValidationParametersFromConfig();

			// Both the ValidAudience and ValidIssuer keys must be present, and each holds
			// semicolon-separated values, so "a;b" yields two accepted audiences.
			var audienceSplit = tokenValidationParametersFromConfig.Get("ValidAudience").Split(';');

			var issuerSplit = tokenValidationParametersFromConfig.Get("ValidIssuer").Split(';');

			// The resolver ignores the token's key identifier and always offers the constructor's
			// certificate, and lifetime checks tolerate 20 minutes of clock difference.
			return new TokenValidationParameters
			{
				ValidAudiences = audienceSplit,
				ValidIssuers = issuerSplit,
				ValidateIssuerSigningKey = false,
				ClockSkew = System.TimeSpan.FromMinutes(20),
				IssuerSigningKeyResolver = (token, securityToken, identifier, validationParameters) => new List<SecurityKey>
				{
					new X509SecurityKey(validationCertificate)
				}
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

		private JwtSecurityTokenHandler GetSecurityTokenHandler()
		{
			return new JwtSecurityTokenHandler();
		}
	}
}
