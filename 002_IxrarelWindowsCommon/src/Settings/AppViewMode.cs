/*
 * Application view modes; the extra names are aliases of WindowedApp (0) or ToolBarApp (1).
 */
namespace Ixrarel.Windows.Common.Settings
{
    public enum AppViewMode
    {
        WindowedApp,
        ToolBarApp,
        Normal = WindowedApp,
        ClassicMode = WindowedApp,
        Textpilot = ToolBarApp,
        Both = ToolBarApp
    }
}
