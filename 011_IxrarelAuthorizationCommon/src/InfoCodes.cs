/*
 * String codes naming activation outcomes; because they are static non-readonly fields, they can
 * be reassigned at runtime.
 */
namespace Ixrarel.Authorization.Common
{
    public class InfoCodes
    {
		public static string SUBSCRIPTION_ACTIVATED = "INFO_SUBSCRIPTION_ADMIN_ACTIVATED";
		public static string SITE_ACTIVATED = "INFO_SITE_ACTIVATED";
		public static string PERSONAL_LICENSE_ACTIVATED = "INFO_PERSONAL_LICENSE_ACTIVATED";
	}
}
