/*
 * Declares toolbar size levels and the main toolbar view-model: indicator brush, play/stop
 * tooltip, button states, window area and size.
 */
using System.Drawing;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Toolbar
{
    /// <summary>
    /// Members are listed largest first but valued Small 0, Med 1, Large 2, so ordering by value
    /// runs small to large; Medium and Big are aliases.
    /// </summary>
    public enum ToolbarSizes
    {
        [System.ComponentModel.Description("ToolbarSizes_Large")]
        Large=2,
        [System.ComponentModel.Description("ToolbarSizes_Med")]
        Med=1,
        [System.ComponentModel.Description("ToolbarSizes_Small")]
        Small=0,
        Medium = Med,
        Big = Large
    }
    public interface IMainViewModel
    {
         SolidColorBrush CircleBrush { get; set; }

         string PlayStopToolTip { get; set; }

         bool PredictionToggleButtonEnabled { get; set; }

         bool PredictionToggleButtonChecked { get; set; }

         bool DictionaryButtonEnabled { get; set; }

         bool ActivationButtonChecked { get; set; }

         void SetActivateButtonState(bool value);

         Rectangle MainWindowArea { get; }
         ToolbarSizes ToolbarSize { get; }
    }
}
