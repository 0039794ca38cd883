/*
 * Contracts for obtaining a token, optionally with its principal, and for storing it.
 */
using System.Security.Claims;

namespace Ixrarel.Authorization.Client
{
	public interface ITokenRetriever
	{
		string Retrieve();
		string Retrieve(out ClaimsPrincipal claimsPrincipal);
	}

	public interface ITokenPersistor
	{
		void Save(string token);
		string Read();
	}
}
