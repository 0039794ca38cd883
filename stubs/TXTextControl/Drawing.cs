// Stand-in for the TX Text Control drawing API (not served): shapes with fill and outline, a
// drawing control that lists them and the frame that holds a drawing.
using System.Collections.Generic;

namespace TXTextControl.Drawing
{
    public class ShapeFill
    {
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.White;
    }

    public class ShapeOutline
    {
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;

        /// <summary>
        /// In twentieths of a point.
        /// </summary>
        public int Width { get; set; } = 20;
    }

    public class Shape
    {
        public ShapeFill ShapeFill { get; } = new ShapeFill();

        public ShapeOutline ShapeOutline { get; } = new ShapeOutline();
    }
}

namespace TXTextControl.WPF.Drawing
{
    using TXTextControl.Drawing;

    public class DrawingSelection
    {
        public Shape[] Shapes { get; set; } = new Shape[0];
    }

    public class TXDrawingControl : System.Windows.Controls.Canvas
    {
        public List<Shape> Shapes { get; } = new List<Shape>();

        public DrawingSelection Selection { get; } = new DrawingSelection();
    }
}

namespace TXTextControl.DataVisualization
{
    public class DrawingFrame
    {
        public object Drawing { get; set; }

        public void Refresh()
        {
            (Drawing as System.Windows.UIElement)?.InvalidateVisual();
        }
    }
}

namespace TXTextControl.DocumentServer.Fields
{
    /// <summary>
    /// A MERGEFIELD; its first parameter is the column name.
    /// </summary>
    public class MergeField
    {
        public MergeField(ApplicationField applicationField)
        {
            ApplicationField = applicationField;
        }

        public ApplicationField ApplicationField { get; }

        public string Name => ApplicationField.Parameters.Length > 0 ? ApplicationField.Parameters[0] : string.Empty;
    }
}
