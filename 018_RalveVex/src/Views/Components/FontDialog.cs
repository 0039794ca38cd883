/*
 * Wraps the WinForms font dialog for WPF code by exposing its current System.Drawing font as
 * separate WPF-typed family, size, weight, style and decoration properties. Each getter converts
 * from dlg.Font on every read. Each setter builds a new System.Drawing font from dlg.Font with one
 * aspect replaced and assigns it back, keeping the size, style flags, unit, GDI charset and
 * vertical flag. Every setter reads the font the previous setter stored, so properties can be set
 * in any order and their changes add up. Set the properties before SelectFont to preselect a font,
 * and read them after it returns true.
 */
using Drawing = System.Drawing;
using System.Windows.Forms;
using Media = System.Windows.Media;
using Wpf = System.Windows;
using WinForms = System.Windows.Forms;

namespace RalveVex.Views.Components
{
    //
    // Font Picker Dialog (wrapper for WinForms font dialog)
    //

    public class FontDialog
    {
        /// <summary>
        /// The dialog's Font property is the only store behind every public property of this class.
        /// </summary>
        private WinForms.FontDialog dlg;

        public Media.FontFamily FontFamily
        {
            get
            {
                return FromWinForms_FontFamily(dlg.Font);
            }
            set
            {
                SetFont_Family(dlg.Font, value);
            }
        }

        public double FontSize
        {
            get
            {
                return FromWinForms_FontSize(dlg.Font);
            }
            set
            {
                SetFont_Size(dlg.Font, value);
            }
        }

        public Wpf.FontWeight FontWeight
        {
            get
            {
                return FromWinForms_FontWeight(dlg.Font);
            }
            set
            {
                SetFont_Weight(dlg.Font, value);
            }
        }

        public Wpf.FontStyle FontStyle
        {
            get
            {
                return FromWinForms_FontStyle(dlg.Font);
            }
            set
            {
                SetFont_Style(dlg.Font, value);
            }
        }

        public Wpf.TextDecorationCollection FontDecorations
        {
            get
            {
                return FromWinForms_TextDecorations(dlg.Font);
            }
            set
            {
                SetFont_Decorations(dlg.Font, value);
            }
        }

        //
        // CTOR
        //

        public FontDialog()
        {
            // AllowVectorFonts lets the dialog list vector fonts as well.
            dlg = new WinForms.FontDialog()
            {
                AllowVectorFonts = true
            };
        }

        //
        // Dialog
        //

        public bool SelectFont()
        {
            // Blocks until the dialog closes; returns true only for OK.
            return dlg.ShowDialog() == WinForms.DialogResult.OK;
        }

        //
        // Helpers
        //

        private Media.FontFamily FromWinForms_FontFamily(Drawing.Font font)
        {
            return new Media.FontFamily(font.Name);
        }

        private double FromWinForms_FontSize(Drawing.Font font)
        {
            // The size goes through the ToWPF_FontSize extension, and SetFont_Size uses
            // ToWinForms_FontSize for the way back.
            return (font.Size).ToWPF_FontSize();
        }

        private Wpf.FontWeight FromWinForms_FontWeight(Drawing.Font font)
        {
            // Only the Bold flag is read, so a weight between Normal and Bold cannot be held and
            // reads back as either Bold or Normal.
            return font.Bold ? Wpf.FontWeights.Bold : Wpf.FontWeights.Normal;
        }

        private Wpf.FontStyle FromWinForms_FontStyle(Drawing.Font font)
        {
            return font.Italic ? Wpf.FontStyles.Italic : Wpf.FontStyles.Normal;
        }

        private Wpf.TextDecorationCollection FromWinForms_TextDecorations(Drawing.Font font)
        {
            // A new collection is built on each read, so adding to the returned collection changes
            // nothing until it is assigned back through FontDecorations.
            var decorations = new Wpf.TextDecorationCollection();

            if (font.Underline)
                decorations.Add(Wpf.TextDecorations.Underline);

            if (font.Strikeout)
                decorations.Add(Wpf.TextDecorations.Strikethrough);

            return decorations;
        }

        //
        // Helpers - Modify Font
        //

        private void SetFont_Family(Drawing.Font font, Media.FontFamily family)
        {
            //
            // Get current properties first
            //

            var _family = new Drawing.FontFamily(family.Source);
            // The size, style, unit and GDI settings carry over unchanged, so only the family
            // differs. family.Source must name a family System.Drawing can create, otherwise its
            // FontFamily constructor throws ArgumentException.
            var _emSize = font.Size;
            var _style = font.Style;
            var _unit = font.Unit;
            var _charSet = font.GdiCharSet;
            var _vertical = font.GdiVerticalFont;

            //
            // Assign font
            //

            dlg.Font = new Drawing.Font(_family, _emSize, _style, _unit, _charSet, _vertical);
        }

        private void SetFont_Size(Drawing.Font font, double size)
        {
            //
            // Get current properties first
            //

            var _family = font.FontFamily;
            // The WPF size is converted back through ToWinForms_FontSize, while the unit stays
            // that of the current font.
            var _emSize = size.ToWinForms_FontSize();
            var _style = font.Style;
            var _unit = font.Unit;
            var _charSet = font.GdiCharSet;
            var _vertical = font.GdiVerticalFont;

            //
            // Assign font
            //

            dlg.Font = new Drawing.Font(_family, _emSize, _style, _unit, _charSet, _vertical);
        }

        private void SetFont_Weight(Drawing.Font font, Wpf.FontWeight weight)
        {
            //
            // Get current properties first
            //

            var _family = font.FontFamily;
            var _emSize = font.Size;
            var _style = font.Style;
            var _unit = font.Unit;
            var _charSet = font.GdiCharSet;
            // Only Bold and Normal change the flag: Bold ORs it in, Normal masks it out, and any
            // other weight keeps the current bold state. Example: Regular with Bold gives Bold;
            // Bold|Italic with Normal gives Italic.
            var _vertical = font.GdiVerticalFont;

            //
            // Alter properties
            //

            if (weight == Wpf.FontWeights.Bold)
                _style = _style | Drawing.FontStyle.Bold;
            else if (weight == Wpf.FontWeights.Normal)
                _style = _style & ~Drawing.FontStyle.Bold;

            //
            // Assign font
            //

            dlg.Font = new Drawing.Font(_family, _emSize, _style, _unit, _charSet, _vertical);
        }

        private void SetFont_Style(Drawing.Font font, Wpf.FontStyle style)
        {
            //
            // Get current properties first
            //

            var _family = font.FontFamily;
            var _emSize = font.Size;
            var _style = font.Style;
            var _unit = font.Unit;
            var _charSet = font.GdiCharSet;
            // The same rule applies to italics: Italic sets the flag, Normal clears it, and
            // Oblique leaves it as it was.
            var _vertical = font.GdiVerticalFont;

            //
            // Alter properties
            //

            if (style == Wpf.FontStyles.Italic)
                _style = _style | Drawing.FontStyle.Italic;
            else if (style == Wpf.FontStyles.Normal)
                _style = _style & ~Drawing.FontStyle.Italic;

            //
            // Assign font
            //

            dlg.Font = new Drawing.Font(_family, _emSize, _style, _unit, _charSet, _vertical);
        }

        private void SetFont_Decorations(Drawing.Font font, Wpf.TextDecorationCollection decorations)
        {
            //
            // Get current properties first
            //

            var _family = font.FontFamily;
            var _emSize = font.Size;
            var _style = font.Style;
            var _unit = font.Unit;
            var _charSet = font.GdiCharSet;
            // Both decoration flags are cleared first, so the collection replaces them rather than
            // adding to them, and a null collection removes underline and strikeout. Example:
            // Bold|Strikeout with a collection holding only Underline gives Bold|Underline.
            var _vertical = font.GdiVerticalFont;

            //
            // Alter properties
            //

            _style = _style & ~(Drawing.FontStyle.Underline | Drawing.FontStyle.Strikeout);

            if (decorations != null)
                foreach (var decoration in decorations)
                {
                    // Overline and baseline decorations have no System.Drawing flag and are
                    // skipped.
                    if (decoration.Location == Wpf.TextDecorationLocation.Underline)
                        _style = _style | Drawing.FontStyle.Underline;

                    if (decoration.Location == Wpf.TextDecorationLocation.Strikethrough)
                        _style = _style | Drawing.FontStyle.Strikeout;
                }

            //
            // Assign font
            //

            dlg.Font = new Drawing.Font(_family, _emSize, _style, _unit, _charSet, _vertical);
        }
    }
}
