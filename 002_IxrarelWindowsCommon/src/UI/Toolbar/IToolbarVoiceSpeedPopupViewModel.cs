/*
 * Whole-number sizes that lay out the toolbar voice-speed popup and its slider margin.
 */
namespace Ixrarel.Windows.Common.UI.Toolbar
{
    public interface IToolbarVoiceSpeedPopupViewModel
    {
        int ToolbarPopupBaseSize { get; }
        int ToolbarPopupWidth { get; }
        int ToolbarPopupHeight { get; }
        int ToolbarPopupSliderMargin { get; }
    }
}
