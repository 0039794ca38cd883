/*
 * Builds the line segments of an outline sized from a ContentPresenter's rendered size. Height is
 * scaled by 1.4 and width by 1.25, and each falls back to 10 when the actual size is 10 or less.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class ContentToPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new PathSegmentCollection(4);

            var presenter = (ContentPresenter)value;
            // Example: ActualHeight 20 and ActualWidth 40 give height 28 and width 50. The points
            // are then (1,19.6), (1,28), (50,28), (66.8,28) and (86.4,0).
            var height = presenter.ActualHeight > 10 ? 1.4 * presenter.ActualHeight : 10;
            var width = presenter.ActualWidth > 10 ? 1.25 * presenter.ActualWidth : 10;

            result.Add(new LineSegment(new Point(1, 0.7 * height), true));
            result.Add(new LineSegment(new Point(1, height), true));
            result.Add(new LineSegment(new Point(width, height), true));
            result.Add(new LineSegment(new Point(width + (0.6 * height), height), true));
            result.Add(new LineSegment(new Point(width + (height * 1.3), 0), true));

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
