/*
 * DeviceCap names the Win32 GetDeviceCaps indices for horizontal and vertical logical DPI.
 */
namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public enum DeviceCap
    {
        LOGPIXELSX = 88,
        LOGPIXELSY = 90
    }

    public interface IVisualSystemInformation
    {
        System.Drawing.Rectangle WorkingArea { get; }
    }
}
