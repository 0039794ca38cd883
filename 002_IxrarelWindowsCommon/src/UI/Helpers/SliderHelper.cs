/*
 * Declares three attached brush properties for a thumb and for the increase and decrease repeat
 * buttons. Any element can set them and any template can bind to them. The defaults are black for
 * the thumb and blue for both buttons. AffectsRender redraws the element when a value changes.
 * Inherits passes a value set on an ancestor down the element tree, so setting it on a container
 * reaches the slider parts inside. Each property has a static Get/Set pair, which the
 * attached-property syntax in XAML needs.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public static class SliderHelper
    {
        /// <summary>
        /// The registered name "ThumbBrush" must match the Get/Set method suffix for XAML to
        /// resolve the attached property.
        /// </summary>
        public static readonly DependencyProperty ThumbBrushProperty =
        DependencyProperty.RegisterAttached("ThumbBrush", typeof(Brush), typeof(SliderHelper),
            new FrameworkPropertyMetadata(Brushes.Black,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits)
        ); 

        /// <summary>
        /// The cast is sound because the property is registered with type Brush, so SetValue
        /// rejects other types.
        /// </summary>
        public static Brush GetThumbBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ThumbBrushProperty);
        }

        public static void SetThumbBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ThumbBrushProperty, value);
        }

        public static readonly DependencyProperty IncreaseRepeatButtonBrushProperty =
          DependencyProperty.RegisterAttached("IncreaseRepeatButtonBrush", typeof(Brush), typeof(SliderHelper),
              new FrameworkPropertyMetadata(Brushes.Blue,
                  FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits)
          );

        public static Brush GetIncreaseRepeatButtonBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(IncreaseRepeatButtonBrushProperty);
        }

        public static void SetIncreaseRepeatButtonBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(IncreaseRepeatButtonBrushProperty, value);
        }

        public static readonly DependencyProperty DecreaseRepeatButtonBrushProperty =
        DependencyProperty.RegisterAttached("DecreaseRepeatButtonBrush", typeof(Brush), typeof(SliderHelper),
            new FrameworkPropertyMetadata(Brushes.Blue,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits)
        );

        public static Brush GetDecreaseRepeatButtonBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DecreaseRepeatButtonBrushProperty);
        }

        public static void SetDecreaseRepeatButtonBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(DecreaseRepeatButtonBrushProperty, value);
        }
    }
}
