/*
 * Plain field bag of contact, organization, device and product details for a demo registration,
 * including a prior activation code.
 */
namespace Ixrarel.Authorization.Common.DTO
{
	public class DemoRegistration
	{
		public string Email;
		public string BoxId;
		public string ProductVariantShortName;
		public string Phone;
		public string FirstName;
		public string LastName;
		public string ContactRoleId;
		public string OrganizationName;
		public string PriorActivationCode;
		public string PostalCode;
	}
}
