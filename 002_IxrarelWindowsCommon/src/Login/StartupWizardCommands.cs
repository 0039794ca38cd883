/*
 * Command names for the startup wizard; Postpone and OpenExternal match LoginUris path segments.
 */
namespace Ixrarel.Windows.Common.Login
{
    public class StartupWizardCommands
    {
        public const string StartLogin = "startLogin";
        public const string Postpone = "postpone";
        public const string OpenExternal = "openExternal";
    }
}
