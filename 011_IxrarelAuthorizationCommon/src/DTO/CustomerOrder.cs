/*
 * A mutable struct carrying one customer order: customer details, a box identifier, product
 * variant short names and boolean order flags.
 */
using System.Collections.Generic;

namespace Ixrarel.Authorization.Common.DTO
{
	public struct CustomerOrder
	{
		public string OrganizationName;

		public int CustomerType;

		public string FirstName;
		public string LastName;

		public string BoxID;

		/// <summary>
		/// Copies of the struct share this same list instance.
		/// </summary>
		public List<string> ProductVariantShortNames { get; set; }

		public bool CreateCustomerIfNeeded;

		public bool ActivateLicenses;

		public bool IsNotBillable;

		public bool IsUpgrade;

		public string DeliveryCustomer;
	}
}
