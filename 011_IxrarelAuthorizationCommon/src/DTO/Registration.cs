/*
 * An activation code with the email and phone registered to it.
 */
namespace Ixrarel.Authorization.Common.DTO
{
	public class Registration
	{
		public string ActivationCode;
		public string Email;
		public string Phone;
	}
}
