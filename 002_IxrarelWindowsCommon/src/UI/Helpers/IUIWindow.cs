/*
 * Lets callers show or hide a window through one Visible flag.
 */
namespace Ixrarel.Windows.Common.UI.Helpers
{
    public interface IUIWindow
    {
        bool Visible { get; set; }
    }
}
