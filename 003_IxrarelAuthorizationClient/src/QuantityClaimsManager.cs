/*
 * Collects quantity claims from a principal. Claims of the product variant quantity type whose
 * value has the form name:integer become QuantityClaim objects, and an error code claim aborts
 * construction with an exception.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;

using Ixrarel.Authorization.Common;

namespace Ixrarel.Authorization.Client
{
	public class QuantityClaimsManager
	{
		private readonly List<QuantityClaim> availableClaims = new List<QuantityClaim>();

		public QuantityClaimsManager()
			: this(Thread.CurrentPrincipal)
		{
		}

		public QuantityClaimsManager(IPrincipal principal)
		{
			var claimsPrincipal = principal as ClaimsPrincipal;

			if (claimsPrincipal == null)
			{
				return;
			}

			foreach (var claim in claimsPrincipal.Claims)
			{
				var quantityClaim = CreateClaim(claim.Type, claim.Value);
				if (quantityClaim != null)
				{
					availableClaims.Add(quantityClaim);
				}
			}
		}

		private QuantityClaim CreateClaim(string type, string value)
		{
			if (type.Equals("ixrarel.errorcode"))
			{
				throw new Exception("Error creating quantity claim " + value);
			}
			else if (type.Equals("ixrarel.productvariantquantity"))
			{
				// Appending ":" guarantees at least two parts. "abc:5" gives ["abc","5",""] and
				// yields abc with 5, while "abc" gives ["abc",""] and is dropped.
				var quantityStr = (value + ":").Split(':');
				int intValue;
				if (!string.IsNullOrEmpty(quantityStr[1]) && int.TryParse(quantityStr[1], out intValue))
				{
					return new QuantityClaim(type, quantityStr[0], intValue);
				}
			}
			return null;
		}

		public List<QuantityClaim> GetClaims()
		{
			// The internal list itself is returned, so changes a caller makes to it affect this
			// manager.
			return availableClaims;
		}
	}
}
