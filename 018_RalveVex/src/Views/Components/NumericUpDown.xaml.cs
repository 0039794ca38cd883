/*
 * Integer spinner control backed by the dependency properties Value, Minimum, Maximum and
 * Interval. Typed input is filtered to digits. Initialization and each text change clamp Value
 * into Minimum..Maximum, and the up and down handlers step Value by Interval but stop at the
 * bounds. Any change of Value raises ValueChanged through the property's change callback.
 */
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalveVex.Views.Components
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : UserControl
    {
        /// <summary>
        /// The callback forwards the DependencyPropertyChangedEventArgs, so handlers get OldValue
        /// and NewValue as boxed ints.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDown),
            new UIPropertyMetadata(0, (s, e) => {
                var sender = s as NumericUpDown;
                sender.ValueChanged?.Invoke(sender, e);
            }));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(NumericUpDown),
            new UIPropertyMetadata(0));

        /// <summary>
        /// No coercion callback is registered for any of these properties, so Value stays in range
        /// only through the clamping in the handlers below.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(NumericUpDown),
            new UIPropertyMetadata(100));

        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(int), typeof(NumericUpDown),
            new UIPropertyMetadata(1));

        /// <summary>
        /// IsMatch is unanchored: text passes when it contains at least one digit, so a typed minus
        /// sign is rejected and negative values cannot be typed.
        /// </summary>
        private static readonly Regex IntegerMask = new Regex(@"[0-9]+");

        public event EventHandler<DependencyPropertyChangedEventArgs> ValueChanged;

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Interval
        {
            get { return (int)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        //
        // CTOR
        //

        public NumericUpDown()
        {
            InitializeComponent();
        }

        //
        // Events
        //

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Check Value
            if (Value > Maximum)
                Value = Maximum;
            else if (Value < Minimum)
                Value = Minimum;
        }

        private void TxtValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Filter Text
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Clamps Value, not the box's text, and checks Maximum first.
        /// </summary>
        private void TxtValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Check Value
            if (Value > Maximum)
                Value = Maximum;
            else if (Value < Minimum)
                Value = Minimum;
        }

        /// <summary>
        /// Stops at the bound instead of wrapping: Value 98, Interval 5 and Maximum 100 give 103
        /// &gt; 100, so Value becomes 100.
        /// </summary>
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            // Increment Value
            if (Value + Interval > Maximum)
                Value = Maximum;
            else
                Value = Value + Interval;
        }

        /// <summary>
        /// Value 3, Interval 5 and Minimum 0 give -2 &lt; 0, so Value becomes 0.
        /// </summary>
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            // Decrement Value
            if (Value - Interval < Minimum)
                Value = Minimum;
            else
                Value = Value - Interval;
        }

        //
        // Filter
        //

        private static bool IsTextAllowed(string text)
        {
            return IntegerMask.IsMatch(text);
        }
    }
}
