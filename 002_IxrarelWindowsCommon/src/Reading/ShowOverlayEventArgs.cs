/*
 * Holds a piece of text together with its screen rectangle and an optional main window area. It is
 * a plain class and does not derive from EventArgs.
 */
namespace Ixrarel.Windows.Common.Reading
{
    using System.Drawing;

    public class ShowOverlayEventArgs
    {
        private Rectangle _screenReadingRectangle;
        private string _screenReadingText;

        public ShowOverlayEventArgs(string selectedText, Rectangle rect, Rectangle? mainWindowArea = null)
        {
            this._screenReadingText = selectedText;
            this._screenReadingRectangle = rect;
            this.MaiWindowArea = mainWindowArea;
        }

        public Rectangle Rectangle
        {
            get
            {
                return this._screenReadingRectangle;
            }

            set
            {
                this._screenReadingRectangle = value;
            }
        }

        /// <summary>
        /// This property is get-only and set only by the constructor. It is null when the caller
        /// omits it.
        /// </summary>
        public Rectangle? MaiWindowArea { get; }

        public string Text
        {
            get
            {
                return this._screenReadingText;
            }

            set
            {
                this._screenReadingText = value;
            }
        }

        /// <summary>
        /// The constructor does not set IsTrueCoordinates, Position or CharCount, so they stay
        /// false and 0 until assigned.
        /// </summary>
        public bool IsTrueCoordinates { get; set; }

        public int Position { get; set; }

        public int CharCount { get; set; }
    }
}
