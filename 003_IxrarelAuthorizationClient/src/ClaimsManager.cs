/*
 * Builds, from a claims principal, a list of the claims that IxrarelClaim.FromClaim accepts, then
 * answers membership checks and filtered listings over that snapshot. The list is filled at
 * construction and changes only when RefreshClaims is called, which clears it and rebuilds it from
 * the current thread principal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;

using Ixrarel.Authorization.Common;

namespace Ixrarel.Authorization.Client
{
	public class ClaimsManager : IClaimsManager, IIxrarelClaimsManager
	{
		private readonly List<IxrarelClaim> availableClaims = new List<IxrarelClaim>();

		public ClaimsManager()
			: this(Thread.CurrentPrincipal)
		{
		}

		public ClaimsManager(IPrincipal principal)
		{
			RefreshClaims(principal);
		}

		public void RefreshClaims()
		{
			availableClaims.Clear();
			RefreshClaims(Thread.CurrentPrincipal);
		}

		private void RefreshClaims(IPrincipal principal)
		{
			// A null principal, or one that is not a ClaimsPrincipal, leaves the list empty.
			var claimsPrincipal = principal as ClaimsPrincipal;

			if (claimsPrincipal == null)
			{
				return;
			}

			foreach (var claim in claimsPrincipal.Claims)
			{
				// Claims for which FromClaim returns null are dropped.
				var ixrarelClaim = IxrarelClaim.FromClaim(claim.Type, claim.Value);
				if (ixrarelClaim != null)
				{
					availableClaims.Add(ixrarelClaim);
				}
			}
		}

		public bool HasClaim(Claim claim)
		{
			return HasClaim(claim.Type, claim.Value);
		}

		public bool HasClaim(string type, string value)
		{
			return HasClaim(IxrarelClaim.FromClaim(type, value));
		}

		public bool HasClaim(IxrarelClaim iClaim)
		{
			if (iClaim == null)
			{
				return false;
			}

			// Match type and value ignoring the case
			var claim = availableClaims.Find(c => c.Type.CompareCaseInsensitiveWith(iClaim.Type) && c.Value.CompareCaseInsensitiveWith(iClaim.Value));

			// Only the first case-insensitive match is examined, so with duplicates an expired
			// first entry makes the result false.
			if (claim == null)
			{
				return false;
			}

			// A claim with an expiration is only valid until it expires
			if (claim.Expiration.HasValue)
			{
				// The expiration must be strictly later than the current local time, so an expiry
				// equal to now counts as expired.
				return claim.Expiration.Value.CompareTo(System.DateTimeOffset.Now) > 0;
			}

			return true;
		}

		public List<IxrarelClaim> GetIxrarelClaims()
		{
			const string expirationType = "http://schemas.microsoft.com/ws/2008/06/identity/claims/expiration";
			var ixrarelClaims = new List<IxrarelClaim>();
			foreach (var p in availableClaims)
			{
				// The type comparison here is case-sensitive, unlike HasClaim, and claims of the
				// expiration URI type pass alongside the listed types.
				if (IxrarelConstants.ClaimTypes.IxrarelClaimTypes.Contains(p.Type) || p.Type.Equals(expirationType))
				{
					ixrarelClaims.Add(p);
				}
			}
			return ixrarelClaims;
		}

		public List<IxrarelClaim> GetIxrarelClaims(string type)
		{
			var ixrarelClaims = new List<IxrarelClaim>();
			foreach (var p in GetIxrarelClaims())
			{
				if (p.Type.Equals(type))
				{
					ixrarelClaims.Add(p);
				}
			}
			return ixrarelClaims;
		}
	}
}
