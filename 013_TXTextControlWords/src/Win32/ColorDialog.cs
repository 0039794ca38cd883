using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace TX_Text_Control_Words.Win32
{
    internal static class ColorDialog
    {
        /// <summary>
        /// Shows the system colour picker, starting at color, over owner. On OK, color holds the
        /// picked colour (opaque) and the result is true.
        /// </summary>
        public static bool? ShowDialog(ref Color color, Window owner)
        {
            using (var dialog = new System.Windows.Forms.ColorDialog())
            {
                dialog.FullOpen = true;
                dialog.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                var ownerWindow = new System.Windows.Forms.NativeWindow();
                if (owner != null)
                    ownerWindow.AssignHandle(new WindowInteropHelper(owner).Handle);
                try
                {
                    if (dialog.ShowDialog(ownerWindow) != System.Windows.Forms.DialogResult.OK)
                        return false;
                }
                finally
                {
                    ownerWindow.ReleaseHandle();
                }
                color = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                return true;
            }
        }
    }
}
