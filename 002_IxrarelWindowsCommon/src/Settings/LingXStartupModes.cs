/*
 * Startup modes that PipeClient sends as one byte and PipeServer casts back. Values 0 to 5 are
 * explicit, and LingDys and LingRight are aliases of 1 and 2.
 */
namespace Ixrarel.Windows.Common.Settings
{
    public enum LingXStartupModes
    {
        StartupModeUnknown = 0,
        StartupModeLingDys = 1,
        StartupModeLingRight = 2,
        StartupModeLingDysTysk = 3,
        StartupModeLingDysSpansk = 4,
        StartupModeLingDysFransk = 5,
        LingDys = StartupModeLingDys,
        LingRight = StartupModeLingRight
    }
}
