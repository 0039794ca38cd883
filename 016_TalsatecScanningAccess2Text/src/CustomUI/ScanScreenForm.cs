using System.Drawing;
using System.Windows.Forms;

namespace Talsatec.Scanning.Access2Text.CustomUI
{
    /// <summary>
    /// Full-screen overlay showing a still of the screen; the user drags a rectangle over it and
    /// GrabResult holds that part of the still. Escape closes it with no result.
    /// </summary>
    public class ScanScreenForm : Form
    {
        private Bitmap mScreen;
        private Point mStart;
        private Rectangle mSelection;
        private bool mDragging;

        public ScanScreenForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.KeyPreview = true;
            this.DoubleBuffered = true;
            this.Cursor = Cursors.Cross;
        }

        public Bitmap GrabResult { get; private set; }

        /// <summary>
        /// Takes the still of the whole screen and sizes the form to cover it.
        /// </summary>
        public void Prepare()
        {
            Rectangle lBounds = SystemInformation.VirtualScreen;
            mScreen = new Bitmap(lBounds.Width, lBounds.Height);
            using (var lGraph = Graphics.FromImage(mScreen))
                lGraph.CopyFromScreen(lBounds.Left, lBounds.Top, 0, 0, lBounds.Size);

            this.Bounds = lBounds;
            this.BackgroundImage = mScreen;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            mDragging = true;
            mStart = e.Location;
            mSelection = new Rectangle(e.Location, Size.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!mDragging) return;
            mSelection = SelectionTo(e.Location);
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!mDragging) return;
            mDragging = false;
            mSelection = Rectangle.Intersect(SelectionTo(e.Location), new Rectangle(Point.Empty, mScreen.Size));
            if (mSelection.Width > 0 && mSelection.Height > 0)
                GrabResult = mScreen.Clone(mSelection, mScreen.PixelFormat);
            this.Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mDragging)
                e.Graphics.DrawRectangle(Pens.Red, mSelection);
        }

        private Rectangle SelectionTo(Point p)
        {
            return Rectangle.FromLTRB(System.Math.Min(mStart.X, p.X), System.Math.Min(mStart.Y, p.Y), System.Math.Max(mStart.X, p.X), System.Math.Max(mStart.Y, p.Y));
        }
    }
}
