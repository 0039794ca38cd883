/*
 * Display modes for the suggestion window; the later names are aliases of Prediction (0) or
 * Correction (1).
 */
namespace Ixrarel.Windows.Common.PredictionCorrection
{
    public enum VisibilityMode
    {
        Prediction,
        Correction,
        Gramar,
        FloatingWindow = Prediction,
        VisibleUnderCaret = Prediction,
        Big = Prediction,
        Small = Correction
    }
}
