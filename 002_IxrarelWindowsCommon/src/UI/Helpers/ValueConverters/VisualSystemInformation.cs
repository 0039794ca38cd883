/*
 * Exposes SystemInformation.WorkingArea through IVisualSystemInformation and reads it again on
 * every access.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class VisualSystemInformation : IVisualSystemInformation
    {
        public Rectangle WorkingArea => SystemInformation.WorkingArea;
    }
}
