/*
 * Gives forty named colour buttons localized tooltips and reports a click on a colour button as a
 * ColorSelected event that carries the button's background colour. Both the tooltip setup and the
 * click path catch any exception and pass it to ErrorHandlerCommon.LogError. A failure is
 * therefore logged rather than reaching the caller, and a failed click raises no event.
 */
using Talsatec;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalveVex.Views.Components
{
    /// <summary>
    /// Interaction logic for ToolbarColourPicker.xaml
    /// </summary>
    public partial class ToolbarColourPicker : UserControl
    {
        /// <summary>
        /// Raised with the clicked Button as sender, not this control, so a handler that needs the
        /// picker itself must hold its own reference to it.
        /// </summary>
        public event EventHandler<ColorSelectedArgs> ColorSelected;

        public ToolbarColourPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the tooltip setup once, when the control raises Initialized.
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            try
            {
                DoI18n();
            }
            catch (Exception eX)
            {
                ErrorHandlerCommon.LogError(eX);
            }
        }

        private void DoI18n()
        {
            // One try wraps every assignment. If one tooltip lookup throws, that button and every
            // button listed after it get no tooltip from here, so the order of these lines
            // matters.
            try
            {
                // Each button pairs with a resource property of the same colour name under
                // Toolbar.ForeColour. A new palette button needs both a line here and a matching
                // resource property to get its tooltip.
                btnBlack.ToolTip        = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnBlack_ToolTip;
                btnBrown.ToolTip        = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnBrown_ToolTip;
                btnOliveGreen.ToolTip   = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnOliveGreen_ToolTip;
                btnDarkGreen.ToolTip    = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnDarkGreen_ToolTip;
                btnDarkTeal.ToolTip     = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnDarkTeal_ToolTip;
                btnDarkBlue.ToolTip     = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnDarkBlue_ToolTip;
                btnIndigo.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnIndigo_ToolTip;
                btnGrey80.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnGrey80_ToolTip;
                btnDarkRed.ToolTip      = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnDarkRed_ToolTip;
                btnOrange.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnOrange_ToolTip;
                btnDarkYellow.ToolTip   = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnDarkYellow_ToolTip;
                btnGreen.ToolTip        = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnGreen_ToolTip;
                btnTeal.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnTeal_ToolTip;
                btnBlue.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnBlue_ToolTip;
                btnBlueGrey.ToolTip     = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnBlueGrey_ToolTip;
                btnGrey50.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnGrey50_ToolTip;
                btnRed.ToolTip          = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnRed_ToolTip;
                btnLightOrange.ToolTip  = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLightOrange_ToolTip;
                btnLime.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLime_ToolTip;
                btnSeaGreen.ToolTip     = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnSeaGreen_ToolTip;
                btnAqua.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnAqua_ToolTip;
                btnLightBlue.ToolTip    = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLightBlue_ToolTip;
                btnViolet.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnViolet_ToolTip;
                btnGrey40.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnGrey40_ToolTip;
                btnPink.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnPink_ToolTip;
                btnGold.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnGold_ToolTip;
                btnYellow.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnYellow_ToolTip;
                btnBrightGreen.ToolTip  = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnBrightGreen_ToolTip;
                btnTurquoise.ToolTip    = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnTurquoise_ToolTip;
                btnSkyBlue.ToolTip      = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnSkyBlue_ToolTip;
                btnPlum.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnPlum_ToolTip;
                btnGrey25.ToolTip       = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnGrey25_ToolTip;
                btnRose.ToolTip         = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnRose_ToolTip;
                btnTan.ToolTip          = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnTan_ToolTip;
                btnLightYellow.ToolTip  = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLightYellow_ToolTip;
                btnLightGreen.ToolTip   = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLightGreen_ToolTip;
                btnLightTurquoise.ToolTip = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLightTurquoise_ToolTip;
                btnPaleBlue.ToolTip     = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnPaleBlue_ToolTip;
                btnLavender.ToolTip     = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnLavender_ToolTip;
                btnWhite.ToolTip        = RalveVex.Resources.I18N.Toolbar.ForeColour.BtnWhite_ToolTip;
            }
            catch (Exception eX)
            {
                ErrorHandlerCommon.LogError(eX);
            }
        }

        /// <summary>
        /// The colour sent is read from the sending Button's Background at click time, so the brush
        /// on a button decides what it reports.
        /// </summary>
        private void BtnColour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                // A sender that is not a Button raises no event.
                if (button != null)
                {
                    // Background must be a SolidColorBrush: any other brush type makes the cast in
                    // ColorSelectedArgs throw, and a null Background throws on reading Color. In
                    // either case the exception is logged below and ColorSelected is not raised.
                    ColorSelected?.Invoke(button, new ColorSelectedArgs(button.Background));
                }
            }
            catch (Exception exc)
            {
                ErrorHandlerCommon.LogError(exc);
            }
        }
    }
}
