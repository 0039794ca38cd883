/*
 * A WPF color picker that lets the user pick a font color and a background color, and exposes each
 * as a nullable Color dependency property that binds two-way by default. Each choice is mirrored
 * into a brush that the control's own XAML binds to through LayoutRoot.DataContext and
 * PropertyChanged. A change to either dependency property, whether from a binding or from code,
 * goes through a static callback into the CLR setter, which rebuilds the brush, and then a
 * bubbling routed event is raised. While the control is disabled the visible brushes switch to a
 * shared grey, and the last real choices are kept in the FakeSelected fields and restored on
 * re-enable. The reset button only raises ResetToDefault for the host to handle.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixrarel.Windows.Common.Helpers;

namespace Ixrarel.Windows.Common.UI.Controls {

    public partial class CustomColorPicker : UserControl, INotifyPropertyChanged {
        /// <summary>
        /// Brushes shown in the XAML; while the control is disabled they hold GreyedBrush instead
        /// of the chosen color.
        /// </summary>
        private Brush _backgroundColorBrush;
        private Brush _fontColorBrush;
        private bool _isContexMenuOpened = false;

    
        /// <summary>
        /// BindsTwoWayByDefault lets a plain binding write the user's pick back to its source; the
        /// callback keeps BackgroundColorBrush in step with changes that bypass the CLR setter.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundColorProperty =
            DependencyProperty.Register("SelectedBackgroundColor", typeof(Color?), typeof(CustomColorPicker),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnSelectedBackgroundColorPropertyChanged));

        /// <summary>
        /// Font counterpart of SelectedBackgroundColorProperty; its callback and routed event carry
        /// the Foreground name.
        /// </summary>
        public static readonly DependencyProperty SelectedFontColorProperty =
           DependencyProperty.Register("SelectedFontColor", typeof(Color?), typeof(CustomColorPicker),
               new FrameworkPropertyMetadata(
                   null,
                   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                   OnSelectedForegroundColorPropertyChanged));

        /// <summary>
        /// Registered under the name FontColors to match the CLR wrapper; with no default value the
        /// collection is null until the host sets it.
        /// </summary>
        public static readonly DependencyProperty AvailableFontColorsProperty =
            DependencyProperty.Register("FontColors", typeof(ObservableCollection<Color>), typeof (CustomColorPicker),
                new FrameworkPropertyMetadata());

        public static readonly DependencyProperty AvailableBackgroundColorsProperty =
           DependencyProperty.Register("BackgroundColors", typeof(ObservableCollection<Color>), typeof(CustomColorPicker),
               new FrameworkPropertyMetadata());
        public static readonly DependencyProperty BackgroundBrushProperty =
           DependencyProperty.Register("BackgroundBrush", typeof(Brush), typeof(CustomColorPicker),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        // Using a RoutedEvent
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(CustomColorPicker));

        /// <summary>
        /// Raised after SelectedBackgroundColor changes, carrying the old and new values, and
        /// bubbles so ancestors can handle it.
        /// </summary>
        public static readonly RoutedEvent SelectedBackgroundColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedBackgroundColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(CustomColorPicker));

        public static readonly RoutedEvent SelectedForegroundColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedForegroundColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(CustomColorPicker));

        /// <summary>
        /// The control changes no colors itself on reset, so a subscriber must set the selected
        /// colors back.
        /// </summary>
        public event EventHandler ResetToDefault;

        public ObservableCollection<Color> FontColors {
            get { return (ObservableCollection<Color>) GetValue(AvailableFontColorsProperty); }
            set { SetValue(AvailableFontColorsProperty, value); }
        }
        public ObservableCollection<Color> BackgroundColors {
            get { return (ObservableCollection<Color>) GetValue(AvailableBackgroundColorsProperty); }
            set { SetValue(AvailableBackgroundColorsProperty, value); }
        }

        private string _hexValue = string.Empty;
        public string HexValue {
            get { return _hexValue; }
            set {
                _hexValue = value;
            }
        }
        public Brush BackgroundBrush {
            get;
            set; } =
            new SolidColorBrush(Colors.White);



        /// <summary>
        /// Static, so every instance shares one grey brush; it also serves as a sentinel that the
        /// brush setters compare by reference.
        /// </summary>
        private static Brush GreyedBrush = new SolidColorBrush(Utilities.MakeColorFromHex("#394553"));
        /// <summary>
        /// Last real brush for each slot, kept while the control shows grey and restored when it is
        /// enabled again; it starts as GreyedBrush, so an instance with no pick shows grey.
        /// </summary>
        private Brush FakeSelectedFontBrush = GreyedBrush;
        private Brush FakeSelectedBKBrush = GreyedBrush;
        public Brush BackgroundColorBrush {
            get {
                return _backgroundColorBrush;
            }
            // While disabled the visible brush is forced to grey, but the value is still
            // remembered unless it is GreyedBrush itself, so the disable step cannot overwrite the
            // saved choice. Example: red picked while disabled leaves the brush grey, stores red
            // in FakeSelectedBKBrush, and red appears once IsEnabled turns true.
            set {
                _backgroundColorBrush = this.IsEnabled ? value : GreyedBrush;
                if (value != GreyedBrush) {
                    FakeSelectedBKBrush = value;
                }
            }
        }

        public Brush FontColorBrush {
            get {
                return _fontColorBrush;
            }
            // Same rule as BackgroundColorBrush: grey while disabled, with the real value
            // remembered in FakeSelectedFontBrush.
            set {
                _fontColorBrush = this.IsEnabled ? value : GreyedBrush;
                if (value != GreyedBrush) {
                    FakeSelectedFontBrush = value;
                }
            }
        }
        public Brush FontStrokeBrush { get; set; }

        public Color? SelectedBackgroundColor {
            get { return (Color?) GetValue(SelectedBackgroundColorProperty); }
            // Called by user code and by OnSelectedBackgroundColorChanged; the repeated SetValue
            // there carries an unchanged value, so the property callback does not fire again. A
            // null color leaves the previous brush in place.
            set {
                SetValue(SelectedBackgroundColorProperty, value);
                if (value != null) {
                    BackgroundColorBrush = new SolidColorBrush(value.Value);
                    OnPropertyChanged("BackgroundColorBrush");
                }
            }
        }
        public Color? SelectedFontColor {
            get {
                return (Color?) GetValue(SelectedFontColorProperty);
            }
            set {
                SetValue(SelectedFontColorProperty, value);
                if (value != null) {
                    FontColorBrush = new SolidColorBrush(value.Value);
                    // A font color within 50 of white, as judged by Utilities.ColorsAreClose, gets
                    // a MidnightBlue outline; any other color gets a transparent one.
                    if (Utilities.ColorsAreClose(value.Value, Colors.White, 50)) {
                        FontStrokeBrush = new SolidColorBrush(Colors.MidnightBlue);
                    } else {
                        FontStrokeBrush = new SolidColorBrush(Colors.Transparent);

                    }
                    // Both notifications are needed because the XAML binds to these plain CLR
                    // properties, which raise nothing on their own.
                    OnPropertyChanged("FontColorBrush");
                    OnPropertyChanged("FontStrokeBrush");
                }

            }
        }
        public string Text { get; set; }
        public Color SelectedColor {
            get { return selectedColor; }
            set { if (selectedColor != value) { selectedColor = value; } }
        }

        private Color selectedColor = Colors.Transparent;
        public CustomColorPicker() {
            InitializeComponent();
            Text = "A";
            // Bindings in the XAML resolve against this control's own properties rather than an
            // inherited DataContext.
            LayoutRoot.DataContext = this;
            IsEnabledChanged += CustomColorPicker_IsEnabledChanged;
        }

        /// <summary>
        /// Runs after IsEnabled has changed, so the brush setters already see the new state. On
        /// disable it saves the visible brushes, when non-null, into the FakeSelected fields and
        /// shows grey; on enable it puts the saved brushes back. The child selectors and the reset
        /// button follow the same enabled state.
        /// </summary>
        private void CustomColorPicker_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            FontColorSelector.IsEnabled = (bool)e.NewValue;
            BackgroundColorSelector.IsEnabled = (bool)e.NewValue;
            ResetButton.IsEnabled = (bool) e.NewValue;
            BackgroundBrush = (bool) e.NewValue ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Utilities.MakeColorFromHex("#485462"));
            
            if ((bool) e.NewValue) {
                BackgroundColorBrush = FakeSelectedBKBrush;
                FontColorBrush = FakeSelectedFontBrush;
            } else {
                FakeSelectedBKBrush = BackgroundColorBrush != null ? BackgroundColorBrush : FakeSelectedBKBrush;
       
                FakeSelectedFontBrush = FontColorBrush != null ? FontColorBrush : FakeSelectedFontBrush;
                BackgroundColorBrush = GreyedBrush;
                FontColorBrush = GreyedBrush;
            }
            // The brush setters raise no PropertyChanged themselves, so the XAML is told here.
            OnPropertyChanged("BackgroundColorBrush");
            OnPropertyChanged("FontColorBrush");
        }



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when none is passed; every caller here
        /// passes the name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Routes a dependency-property change through the CLR setter so the brush is rebuilt even
        /// when a binding changed the value, then raises the bubbling event with the old and new
        /// colors.
        /// </summary>
        private void OnSelectedBackgroundColorChanged(Color? oldValue, Color? newValue) {
            var args = new RoutedPropertyChangedEventArgs<Color?>(oldValue, newValue) { RoutedEvent = SelectedBackgroundColorChangedEvent };
            SelectedBackgroundColor = newValue;
            RaiseEvent(args);
        }
        private void OnSelectedForegroundColorChanged(Color? oldValue, Color? newValue) {
            var args = new RoutedPropertyChangedEventArgs<Color?>(oldValue, newValue) { RoutedEvent = SelectedForegroundColorChangedEvent };
            SelectedFontColor = newValue;

            RaiseEvent(args);
        }

        /// <summary>
        /// Static change callback required by the property metadata; it forwards to the instance
        /// method.
        /// </summary>
        private static void OnSelectedBackgroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((CustomColorPicker)d)?.OnSelectedBackgroundColorChanged((Color?)e.OldValue, (Color?)e.NewValue);
        }
        private static void OnSelectedForegroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((CustomColorPicker)d)?.OnSelectedForegroundColorChanged((Color?)e.OldValue, (Color?)e.NewValue);
        }

        /// <summary>
        /// Forwards the click to any ResetToDefault subscribers with empty EventArgs.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e) {
            ResetToDefault?.Invoke(this, new EventArgs());
        }
    }
}
