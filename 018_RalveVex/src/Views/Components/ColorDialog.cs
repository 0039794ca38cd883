/*
 * Wraps the WinForms colour dialog for WPF code. Color converts between WPF and System.Drawing
 * colours on every get and set. SelectColor shows the modal dialog and reports whether it closed
 * with OK. Set Color before SelectColor to preselect a colour, and read it afterwards to get the
 * choice.
 */
using Drawing = System.Drawing;
using WinForms = System.Windows.Forms;
using Media = System.Windows.Media;

namespace RalveVex.Views.Components
{
    //
    // Colour Picker Dialog (wrapper for WinForms colour dialog)
    //

    public class ColorDialog
    {
        private readonly WinForms.ColorDialog dlg;

        public Media.Color Color
        {
            get
            {
                return FromWinForms(dlg.Color);
            }
            set
            {
                dlg.Color = ToWinForms(value);
            }
        }

        //
        // CTOR
        //

        public ColorDialog()
        {
            dlg = new WinForms.ColorDialog();
        }

        //
        // Dialog
        //

        public bool SelectColor()
        {
            return dlg.ShowDialog() == WinForms.DialogResult.OK;
        }

        //
        // Helpers
        //

        private static Drawing.Color ToWinForms(Media.Color col)
        {
            // All four channels are copied one to one, alpha included, and FromWinForms does the
            // reverse. A colour with A 128 and R 255 keeps both values in either direction.
            return Drawing.Color.FromArgb(col.A, col.R, col.G, col.B);
        }

        private static Media.Color FromWinForms(Drawing.Color col)
        {
            return Media.Color.FromArgb(col.A, col.R, col.G, col.B);
        }
    }
}
