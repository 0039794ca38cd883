/*
 * Which suggestion kinds hotkeys apply to: none, correction, prediction or both, each with a
 * Description text.
 */
using System.ComponentModel;

namespace Ixrarel.Windows.Common.Settings
{
    public enum PredictionCorrectionHotkeys
    {
        [Description("PredictionCorrectionHotkeys_None")]
        None,

        [Description("PredictionCorrectionHotkeys_Correction")]
        Correction,

        [Description("PredictionCorrectionHotkeys_Prediction")]
        Prediction,

        [Description("PredictionCorrectionHotkeys_PredictionAndCorrection")]
        PredictionAndCorrection
    }
}
