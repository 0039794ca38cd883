/*
 * Separates the claim check used by callers from the listing and refresh operations that
 * ClaimsManager also implements.
 */
using System.Collections.Generic;
using Ixrarel.Authorization.Common;

namespace Ixrarel.Authorization.Client
{
	public interface IClaimsManager
	{
		bool HasClaim(string type, string value);
	}

	public interface IIxrarelClaimsManager
	{
		List<IxrarelClaim> GetIxrarelClaims();
		List<IxrarelClaim> GetIxrarelClaims(string type);
		void RefreshClaims();
	}
}
