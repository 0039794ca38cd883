using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TXCustomWPFControls
{
    /// <summary>
    /// A box for a whole number: typing a number sets Value, the Up and Down keys step it by one
    /// (not below zero).
    /// </summary>
    public class CustomNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(int), typeof(CustomNumericUpDown),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public CustomNumericUpDown()
        {
            Text = "0";
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (CustomNumericUpDown)d;
            var text = ((int)e.NewValue).ToString(CultureInfo.CurrentCulture);
            if (box.Text != text)
                box.Text = text;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int value;
            if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value) && value != Value)
                Value = value;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Up)
            {
                Value++;
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                Value = Math.Max(0, Value - 1);
                e.Handled = true;
            }
        }
    }
}
