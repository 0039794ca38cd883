/*
 * Scope identifier strings, each suffixed "_1"; as const fields, their values are compiled into
 * calling assemblies.
 */
namespace Ixrarel.Authorization.Common
{
	public class ScopeConstants
	{
		public const string Lingpilot = "lingpilot_1";
		public const string Webappella = "webappella_1";
		public const string Textpilot = "textpilot_1";
		public const string Lingdys = "lingdys_1";
		public const string LoginTextPilot = "login.textpilot_1";
		public const string SchoolServer = "schoolserver_1";
	}
}
