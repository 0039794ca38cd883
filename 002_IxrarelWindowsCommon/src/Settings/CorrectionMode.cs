/*
 * Correction display modes with the explicit values 0 and 1; ShowBorder, Nothing and
 * MouseCorrection alias 0, and Standard aliases 1.
 */
namespace Ixrarel.Windows.Common.Settings
{
    public enum CorrectionMode
    {
        VisualIndication = 0,
        SuggestCorrection = 1,
        ShowBorder = VisualIndication,
        Nothing = VisualIndication,
        Standard = SuggestCorrection,
        MouseCorrection = VisualIndication
    }
}
