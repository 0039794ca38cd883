/*
 * Applies fill colors, outline colors, outline widths and preset fill/outline styles to shapes of
 * the drawing held by DrawingFrame, driven by ribbon command handlers. Each handler turns its
 * command parameter into a color, width or style and passes a per-shape action to
 * ProcessShapesWithMethod. That method picks the target shapes and redraws the frame. The "more
 * colors" handlers seed a color dialog with the color the target shapes share, read through the
 * two Get methods. ColorExtensions converts colors between the WPF and System.Drawing types that
 * the two sides use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using TXTextControl.DataVisualization;
using TXTextControl.WPF;
using TX_Text_Control_Words.Win32;

namespace TX_Text_Control_Words
{
	/// <summary>
	/// Interaction logic for RibbonShapeFormattingTab.xaml
	/// </summary>
	public partial class RibbonShapeFormattingTab : TXWordsRibbonTab
	{

		public RibbonShapeFormattingTab()
		{
			InitializeComponent();
		}

		 #region properties

        /// <summary>
        /// a reference to the DrawingFrame that contains the DrawingControl control.
        /// </summary>
        public DrawingFrame DrawingFrame { get; set; }

        /// <summary>
        /// When true and the drawing has a non-empty selection, only selected shapes are read or
        /// changed; otherwise every shape in the drawing is.
        /// </summary>
        public bool DrawingActivated { get; set; }

        #endregion

        #region implementation
        /// <summary>
        /// Builds the style gallery; the collection is never cleared, so another call would append
        /// 21 more entries.
        /// </summary>
        void Tab_Initialized(object sender, EventArgs e)
		{
			AddShapeStyleButtons();
		}

		void ShapeStylesStyleHandler(object sender, ExecutedRoutedEventArgs e)
		{
			// The parameter is the clicked gallery item; anything that is not a
			// ShapeStyleViewModel is ignored.
			ShapeStyleViewModel style = e.Parameter as ShapeStyleViewModel;
			if (style == null)
			{
				return;
			}
			SetShapeStyle(style);

			// The RibbonGallery won't clear the selection if the same item remains selected, 
			// the only way to clear the selection is to explicitely set SelectedItem to null.
			_rgShapeStyles.SelectedItem = null;
		}

		void ShapeStylesFillColorHandler(object sender, ExecutedRoutedEventArgs e)
		{
			Color color;
			try
			{
				// Unboxing a null parameter throws NullReferenceException and a non-Color
				// parameter throws InvalidCastException; both leave the shapes unchanged.
				color = (Color)e.Parameter;
			}
			catch (InvalidCastException)
			{
				return;
			}
			catch (NullReferenceException)
			{
				return;
			}

			SetShapeFillColors(color);

			// Remove the selection highlight/border.
			_rgShapeFillCols.SelectedItem = null;
		}

		void ShapeStylesNoFillHandler(object sender, ExecutedRoutedEventArgs e)
		{
			// No fill is expressed as a fully transparent fill color, not by removing the fill.
			SetShapeFillColors(Colors.Transparent);
		}

		void ShapeStylesMoreFillColorsHandler(object sender, ExecutedRoutedEventArgs e)
		{
            // The dialog starts from the shared fill color, or black when shapes differ or there
            // are none; the shapes change only if the dialog returns true.
            Color color = GetShapeFillColors();
            bool? result = ColorDialog.ShowDialog(ref color, Window.GetWindow(this));
            if (result == true)
            {
                SetShapeFillColors(color);
            }
		}


		void ShapeStylesOutlineColorHandler(object sender, ExecutedRoutedEventArgs e)
		{
			Color color;
			try
			{
				color = (Color)e.Parameter;
			}
			catch (InvalidCastException)
			{
				return;
			}
			catch (NullReferenceException)
			{
				return;
			}
			SetShapeOutlineColors(color);

			// The RibbonGallery won't clear the selection if the same item remains selected, 
			// the only way to clear the selection is to explicitely set SelectedItem to null.
			_rgShapeOutlCols.SelectedItem = null;
		}

		void ShapeStylesNoOutlineHandler(object sender, ExecutedRoutedEventArgs e)
		{
			// No outline sets the width to zero and leaves the outline color as it was.
			SetShapeOutlineWidths(0);
		}

		void ShapeStylesMoreOutlineColorsHandler(object sender, ExecutedRoutedEventArgs e)
		{
            Color color = GetShapeOutlineColors();
            bool? result = ColorDialog.ShowDialog(ref color, Window.GetWindow(this));
            if (result == true)
            {
                SetShapeOutlineColors(color);
            }
		}

		// ShapeOutline width.
		void ShapeStylesOutlineWeightHandler(object sender, ExecutedRoutedEventArgs e)
		{
			string sWidth = e.Parameter as string;
			if (sWidth == null)
				return;
			
			double result;
			// Parsing with en-US makes "1.5" read as one and a half whatever the UI culture is;
			// strings that fail to parse are ignored.
			if (double.TryParse(sWidth, System.Globalization.NumberStyles.Float,
				System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
				out result))
			{
				SetShapeOutlineWidths(result);
			}
		}

		/// <summary>
		/// Fourteen entries in two rows of seven; AddShapeStyleButtons pairs entry i with entry i +
		/// 7.
		/// </summary>
		static readonly uint[] ShapeStyleColors = new uint[] {
			0xff000000, 0xff4f81bd, 0xffc0504d, 0xff9bbb59, 0xff8064a2, 0xff4bacc6, 0xfff79646,
			0xff000000, 0xff385d8a, 0xff8c3836, 0xff71893f, 0xff5e4776, 0xff357d91, 0xffb66d31
		};

		/// <summary>
		/// One style gallery tile: the fill and stroke to apply, the tile background brush and its
		/// tooltip.
		/// </summary>
		class ShapeStyleViewModel {
			public ShapeStyleViewModel(Color fillColor, Color strokeColor, Color background, string strToolTip)
			{
				FillColor = fillColor;
				StrokeColor = strokeColor;
				Background = new SolidColorBrush(background);
				ToolTipText = strToolTip;
			}

			public string ToolTipText { get; private set; }

			public Color StrokeColor { get; private set; }

			public Color FillColor { get; private set; }

			public SolidColorBrush Background { get; private set; }

		}

		readonly ObservableCollection<ShapeStyleViewModel> _shapeStyles = new ObservableCollection<ShapeStyleViewModel>();

		void AddShapeStyleButtons()
		{
			// Binding before filling lets the ObservableCollection report each added entry to the
			// gallery.
			_rgcShapeStyles.ItemsSource = _shapeStyles;

			// Zero becomes transparent black through MakeColor, so the first two rows have no
			// visible tile background.
			uint crBackground = 0;

			// C-C-C
			for (int i = 0 ; i < 7 ; i++)
			{
				// First row: transparent fill with a table color as outline, e.g. 0xff4f81bd gives
				// tooltip "0x4F81BD", because the mask drops the alpha byte.
				uint crIdent = ShapeStyleColors[i];
				string sTooltip = "0x" + (crIdent & 0xffffff).ToString("X6");
				_shapeStyles.Add(new ShapeStyleViewModel(MakeColor(0), MakeColor(crIdent), MakeColor(crBackground), sTooltip));
			}

			// C-C-W
			for (int i = 0 ; i < 7 ; i++)
			{
				// Second row: fill is table entry i, outline is its pair at i + 7.
				uint crIdent = ShapeStyleColors[i + 7];
				uint crFill =  ShapeStyleColors[i];
				string sTooltip = "0x" + (crFill & 0xffffff).ToString("X6");
				_shapeStyles.Add(new ShapeStyleViewModel(MakeColor(crFill), MakeColor(crIdent), MakeColor(crBackground), sTooltip));
			}

			// Third row gets an opaque light gray tile background.
			crBackground = 0xffd3d3d3;

			// W-C-C
			for (int i = 0 ; i < 7 ; i++)
			{
				// Third row: table color fill with an opaque white outline.
				uint crIdent = 0xffffffff;
				uint crFill =  ShapeStyleColors[i];
				string sTooltip = "0x" + (crFill & 0xffffff).ToString("X6");
				_shapeStyles.Add(new ShapeStyleViewModel(MakeColor(crFill), MakeColor(crIdent), MakeColor(crBackground), sTooltip));
			}
		}

		Color MakeColor(uint uColor)
		{
			// Splits an AARRGGBB value into channels, e.g. 0xff4f81bd gives A=255, R=0x4F, G=0x81,
			// B=0xBD.
			return Color.FromArgb(
				(byte)((uColor >> 24) & 0xff),
				(byte)((uColor >> 16) & 0xff),
				(byte)((uColor >> 8) & 0xff),
				(byte)(uColor & 0xff));
		}

		void SetShapeFillColors(Color color)
		{
			ProcessShapesWithMethod((shape) => {
				shape.ShapeFill.Color = color.ToSystemDrawingColor();
			});
		}

		void SetShapeOutlineColors(Color color)
		{
			ProcessShapesWithMethod((shape) => {
				shape.ShapeOutline.Color = color.ToSystemDrawingColor();
			});
		}

		void SetShapeOutlineWidths(double fWidth)
		{
			ProcessShapesWithMethod((shape) => {
				// The width is scaled by 20 and rounded to an integer, e.g. "0.75" gives 15 and
				// "2.25" gives 45.
				shape.ShapeOutline.Width = (int)Math.Round(20 * fWidth);
			});
		}

		void SetShapeStyle(ShapeStyleViewModel style)
		{
			ProcessShapesWithMethod((shape) => {
				shape.ShapeOutline.Color = style.StrokeColor.ToSystemDrawingColor();
				shape.ShapeFill.Color = style.FillColor.ToSystemDrawingColor();
			});
		}

		/// <summary>
		/// applies the given method to each shape in the DrawingControl.Shapes collection
		/// </summary>
		/// <param name="method"></param>
		void ProcessShapesWithMethod(Action<TXTextControl.Drawing.Shape> method)
		{
			// Without a frame, or when its Drawing is not a TXDrawingControl, nothing changes and
			// no refresh happens.
			if (DrawingFrame == null)
			{
				return;
			}

			var drawingControl = DrawingFrame.Drawing as TXTextControl.WPF.Drawing.TXDrawingControl;
			if (drawingControl == null)
			{
				return;
			}

            System.Collections.IEnumerable shapes;
			// Same target rule as the two Get methods, so the dialog seed and the change apply to
			// the same shapes.
			if(DrawingActivated && drawingControl.Selection.Shapes.Length > 0)  shapes = drawingControl.Selection.Shapes;
            else 
            {
                shapes = drawingControl.Shapes;
            }
			foreach (TXTextControl.Drawing.Shape shape in shapes)
			{
				method(shape);
			}

			// One refresh after all shapes have been changed, so the frame redraws with the new
			// values.
			DrawingFrame.Refresh();
		}

		// Only show the active color border when both DCs are the same.
		Color GetShapeFillColors()
		{
			// Returns the fill color all target shapes share; black when there is no frame or
			// drawing, no shapes, or any two differ. For example, red and red give red, but red
			// and blue give black.
			Color? color = null;

			if (DrawingFrame == null)
			{
				return Colors.Black;
			}

			var drawingControl = DrawingFrame.Drawing as TXTextControl.WPF.Drawing.TXDrawingControl;
			if (drawingControl == null)
			{
				return Colors.Black;
			}

            System.Collections.IEnumerable shapes;
			if(DrawingActivated && drawingControl.Selection.Shapes.Length > 0)  shapes = drawingControl.Selection.Shapes;
            else 
            {
                shapes = drawingControl.Shapes;
            }
			
			foreach (var obj in shapes)
			{
				// Each element is cast to Shape before its color is read; the first color becomes
				// the reference and any different one ends the scan early.
				Color color2 = (obj as TXTextControl.Drawing.Shape).ShapeFill.Color.ToWindowsMediaColor();
				if (color.HasValue == false)
				{
					color = color2;
				}
				else if (color != color2)
				{
					return Colors.Black;
				}
			}
			return color.HasValue ? color.Value : Colors.Black;
		}

		// Only show the active color border when both DCs are the same.
		Color GetShapeOutlineColors()
		{
			// Same rules as GetShapeFillColors, applied to outline colors.
			Color? color = null;

			if (DrawingFrame == null)
			{
				return Colors.Black;
			}

			var drawingControl = DrawingFrame.Drawing as TXTextControl.WPF.Drawing.TXDrawingControl;
			if (drawingControl == null)
			{
				return Colors.Black;
			}

            System.Collections.IEnumerable shapes;
			if(DrawingActivated && drawingControl.Selection.Shapes.Length > 0)  shapes = drawingControl.Selection.Shapes;
            else 
            {
                shapes = drawingControl.Shapes;
            }

			foreach (var obj in shapes)
			{
                Color color2 = (obj as TXTextControl.Drawing.Shape).ShapeOutline.Color.ToWindowsMediaColor();
				if (color.HasValue == false)
				{
					color = color2;
				}
				else if (color != color2)
				{
					return Colors.Black;
				}
			}
			return color.HasValue ? color.Value :Colors.Black;
        }
        #endregion
    }

    /// <summary>
    /// Both conversions copy all four channels, alpha included, so a transparent color stays
    /// transparent in both directions.
    /// </summary>
    internal static class ColorExtensions {
        /// <summary>
        /// Converts a Windows.Media.Color to a System.Drawing.Color
        /// </summary>
        /// <param name="color">The Windows.Media.Color to convert</param>
        /// <returns>A System.Drawing.Color based on the input color</returns>
        public static System.Drawing.Color ToSystemDrawingColor(this System.Windows.Media.Color color) {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Converts a System.Drawing.Color to a Windows.Media.Color
        /// </summary>
        /// <param name="color">The System.Drawing.Color to convert</param>
        /// <returns>A Windows.Media.Color based on the input color</returns>
        public static System.Windows.Media.Color ToWindowsMediaColor(this System.Drawing.Color color) {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
