/*
 * Shows progress as a bar with percentage text and computes an Offset for placing that text.
 * Setting Value raises it to at least 7% of Maximum, formats TextValue from the requested value
 * and recomputes Offset from the measured label width. It then notifies PropertyChanged listeners
 * and raises bubbling routed events. A new non-zero Maximum reformats TextValue from the inner
 * ProgressBar's value, and each size change recomputes Offset.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using MahApps.Metro.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for ProgressIndicator.xaml
    /// </summary>
    public partial class ProgressIndicator : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty TextValueProperty =
                DependencyProperty.Register("TextValue", typeof(string), typeof(ProgressIndicator), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Value defaults to 0 and Maximum to 100, both two-way by default; Offset has no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
                DependencyProperty.Register("Value", typeof(double), typeof(ProgressIndicator),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValuePropertyChanged));
        public static readonly DependencyProperty MaximumProperty =
                DependencyProperty.Register("Maximum", typeof(double), typeof(ProgressIndicator),
                new FrameworkPropertyMetadata(100.00,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                        OnMaximumPropertyChanged));
        public static readonly DependencyProperty OffsetProperty =
                DependencyProperty.Register("Offset", typeof(double), typeof(ProgressIndicator),
                new FrameworkPropertyMetadata(0.0,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent MaximumChangedEvent = EventManager.RegisterRoutedEvent("MaximumChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(ProgressIndicator));
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(ProgressIndicator));
        public static readonly RoutedEvent TextValueChangedEvent = EventManager.RegisterRoutedEvent("TextValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(ProgressIndicator));

        const double textMarging = 5;
        public string TextValue { get => (string)GetValue(TextValueProperty); set => SetValue(TextValueProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Offset { get => (double)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }

        public ProgressIndicator()
        {
            InitializeComponent();
            this.SizeChanged += ProgressIndicator_SizeChanged;
        }

        /// <summary>
        /// Measures how far the filled width has passed the left edge that the label text would
        /// have if centered in progressGrid, in units of text width, clamped at 0. Example: grid
        /// 200 wide, Value 75 of 100, text 40 plus margin 5 = 45, gives (150 - 77.5) / 45 ≈ 1.61;
        /// at Value 20 the result is negative and becomes 0.
        /// </summary>
        private double GetOffset()
        {
            Label textLabel = TreeHelper.FindChild<Label>(ProgressBar, "TextLabel");
            // A missing label yields 0; progressGrid, by contrast, must exist.
            if (textLabel == null)
                return 0;
            FormattedText text = new FormattedText(
                            textLabel.Content.ToString(),
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface(textLabel.FontFamily, textLabel.FontStyle,
                                         textLabel.FontWeight, textLabel.FontStretch),
                            textLabel.FontSize,
                            Brushes.Black);
            double widthActualValue = TreeHelper.FindChild<Grid>(ProgressBar, "progressGrid").ActualWidth;
            // Callers must keep Maximum non-zero here; OnValuePropertyChanged returns before
            // reaching GetOffset when it is 0.
            double valueRel = Value / Maximum;
            double textWidth = text.Width + textMarging;
            double result = ((valueRel * widthActualValue) - ((widthActualValue - textWidth) / 2)) / textWidth;
            return result < 0 ? 0 : result;
        }

        void ProgressIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing changes progressGrid's width, so Offset is recomputed on every size change.
            Offset = GetOffset();
            OnPropertyChanged("Offset");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private static void OnMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProgressIndicator)?.OnMaximumPropertyChanged((double)e.OldValue, (double)e.NewValue);
        }
        private void OnMaximumPropertyChanged(double oldValue, double newValue)
        {
            // A zero Maximum is ignored: no text update and no events, so TextValue keeps its last
            // value.
            if (newValue == 0) return;
            var maxArgs = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue) { RoutedEvent = MaximumChangedEvent };
            // Maximum already holds newValue, so this set does not fire the callback again.
            this.Maximum = newValue;
            // Uses the inner ProgressBar's Value, not this control's; for example, 25 with a new
            // Maximum of 50 formats as 50% (p0, in the current culture).
            string textOld = string.Format("{0:p0}", this.ProgressBar.Value / this.Maximum);
            var tectArgs = new RoutedPropertyChangedEventArgs<string>(this.TextValue, textOld) { RoutedEvent = TextValueChangedEvent };
            this.TextValue = string.Format("{0:p0}", this.ProgressBar.Value / this.Maximum);

            OnPropertyChanged("Maximum");
            OnPropertyChanged("TextValue");
            RaiseEvent(maxArgs);
            RaiseEvent(tectArgs);
        }
        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProgressIndicator)?.OnValuePropertyChanged((double)e.OldValue, (double)e.NewValue);
        }
        private void OnValuePropertyChanged(double oldValue, double newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue) { RoutedEvent = ValueChangedEvent };
            // Raising Value re-enters this callback with the raised value. Example, Maximum 100
            // and newValue 3: Value becomes 7, and the nested call sets TextValue for 7. This call
            // then resumes and sets TextValue from the requested 3, so the bar shows 7 while the
            // text reads 3%.
            this.Value = Math.Max(newValue, Maximum * 0.07);
            double d = Maximum == 0.0 ? 0.0 : newValue / Maximum;
            // Ratios under 0.01 are shown as 1%, including the 0 used when Maximum is zero.
            this.TextValue = string.Format("{0:p0}", d < 0.01d ? 0.01d : d);
            if (Maximum == 0)
                return;
            // The text event reports the text just assigned as its old value and the percentage of
            // the stored, possibly raised, Value as its new one.
            string textOld = string.Format("{0:p0}", this.Value / this.Maximum);
            var tectArgs = new RoutedPropertyChangedEventArgs<string>(this.TextValue, textOld) { RoutedEvent = TextValueChangedEvent };
            this.Offset = GetOffset();

            // Property notifications go out before the routed events, and the value event is
            // raised before the text event.
            OnPropertyChanged("Value");
            OnPropertyChanged("Offset");
            OnPropertyChanged("TextValue");
            RaiseEvent(args);
            RaiseEvent(tectArgs);

        }
    }
}
