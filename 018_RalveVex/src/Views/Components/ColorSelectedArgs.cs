/*
 * Event argument types that carry a picked WPF colour, one alone and one with an integer index;
 * each can be built from a Color or from a brush.
 */
using System;
using System.Windows.Media;

namespace RalveVex.Views.Components
{
    public class ColorSelectedArgs : EventArgs
    {
        public Color Color { get; }

        public ColorSelectedArgs(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// The brush must be a SolidColorBrush; any other brush type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public ColorSelectedArgs(Brush brush)
            : this(((SolidColorBrush)brush).Color)
        {
        }
    }

    public class BasicColorSelectedArgs : EventArgs
    {

        public int Index { get; }
        public Color Color { get; }

        public BasicColorSelectedArgs(int index, Color color)
        {
            Index = index;
            Color = color;
        }

        public BasicColorSelectedArgs(int index, Brush brush)
            : this(index, ((SolidColorBrush)brush).Color)
        {
        }
    }
}
