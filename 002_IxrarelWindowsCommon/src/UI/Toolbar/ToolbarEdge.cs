/*
 * Screen edge the toolbar sits on; None, also named Hide, is value 4.
 */
namespace Ixrarel.Windows.Common.UI.Toolbar
{
    public enum ToolbarEdge
    {
        Left,
        Top,
        Right,
        Bottom,
        None,
        Hide = None
    }
}
