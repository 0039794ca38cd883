using Talsatec;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalveVex.Views.Components
{
    /// <summary>
    /// Makes a Slider settle only on Minimum plus a whole number of SmallChange steps.
    /// </summary>
    public class SliderSnapBehavior : Behavior<Slider>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.ValueChanged += AssociatedObject_ValueChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.ValueChanged -= AssociatedObject_ValueChanged;
        }

        /// <summary>
        /// Setting Value below re-raises ValueChanged, but the second pass finds the value already
        /// on a step and assigns the same value, which WPF does not report again, so the loop ends
        /// after one extra call.
        /// </summary>
        private void AssociatedObject_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // With Minimum 0 and SmallChange 0.5, a drag to 1.3 gives 2.6 steps, rounded to 3, and
            // the value becomes 1.5.
            try
            {
                // First we round to the nearest integer interval, to give
                // us the proper position
                var stepInterval = Math.Round((e.NewValue - AssociatedObject.Minimum) / AssociatedObject.SmallChange);

                // Now we check the value is not lower than the minimum value.
                if (stepInterval < 0)
                    return;

                // Now convert the interval location back to a valid position value
                var steppedValue = AssociatedObject.Minimum + (stepInterval * AssociatedObject.SmallChange);

                // Now we check the value is not higher than the maximum value.
                if (steppedValue > AssociatedObject.Maximum)
                    return;

                // Update the slider with the new, snapped value
                AssociatedObject.Value = steppedValue;
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the slider keeps the unsnapped value.
                ErrorHandlerCommon.LogError(ex);
            }
        }
    }
}
