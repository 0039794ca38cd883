/*
 * A templated WPF control that lets the user edit two colors, a foreground and a background,
 * through one shared SelectedColor. Two template buttons choose which slot is active. Each button
 * sets _isForegroundMode and then copies that slot's stored color into SelectedColor. The
 * SelectedColor change callback writes each new value back into the active slot. Each of the three
 * color properties raises its own bubbling routed event on change, and the control also raises
 * PropertyChanged. The palette comes from AvailableColors, whose first two entries fill the two
 * slots when the constructor finds them empty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// OnApplyTemplate looks up these names. When a template lacks them, the lookup yields null and
    /// no click handler is attached, so the active slot can't be switched by clicking.
    /// </summary>
    [TemplatePart(Name = ForegroundButtonPart, Type = typeof(Button))]
    [TemplatePart(Name = BackgroundButtonPart, Type = typeof(Button))]
    public class ColorsSelector : Control, INotifyPropertyChanged
    {
        #region Consts
        private const string ForegroundButtonPart = "ForegroundColorButton";
        private const string BackgroundButtonPart = "BackgroundColorButton";
        #endregion

        #region Dependency properties
        /// <summary>
        /// Holds the color being edited; its change callback copies each value into whichever slot
        /// is active. All three color properties bind two-way by default, so a binding with no Mode
        /// set writes the user's picks back to its source.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorsSelector),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorPropertyChanged));

        public static readonly DependencyProperty SelectedBackgroundColorProperty =
            DependencyProperty.Register("SelectedBackgroundColor", typeof(Color?), typeof(ColorsSelector),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedBackgroundColorPropertyChanged));
        
        public static readonly DependencyProperty SelectedForegroundColorProperty =
            DependencyProperty.Register("SelectedForegroundColor", typeof(Color?), typeof(ColorsSelector), 
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedForegroundColorPropertyChanged));

        /// <summary>
        /// The default is built once, when the property is registered. Every instance that keeps
        /// the default therefore shares the same collection object, and adding to it from one
        /// control shows in all of them.
        /// </summary>
        public static readonly DependencyProperty AvailableColorsProperty =
            DependencyProperty.Register("AvailableColors", typeof(ObservableCollection<Color>), typeof(ColorsSelector),
                                        new UIPropertyMetadata(GetAvailableColors()));
        #endregion

        #region Routed events
        /// <summary>
        /// Bubbling routed events, so an ancestor element can handle color changes from any
        /// selector beneath it.
        /// </summary>
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorsSelector));

        public static readonly RoutedEvent SelectedBackgroundColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedBackgroundColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorsSelector));
        
        public static readonly RoutedEvent SelectedForegroundColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedForegroundColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorsSelector));
        #endregion

        #region Fields
        private Button _foregroundButton;
        private Button _backgroundButton;
        /// <summary>
        /// True while edits to SelectedColor go to the foreground slot, false for the background
        /// slot; only the constructor and the two click handlers change it.
        /// </summary>
        private bool _isForegroundMode;
        #endregion

        #region Constructors
        static ColorsSelector()
        {
            // Tells WPF to look up the default style, and so the template, under this type's key
            // rather than under Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorsSelector), new FrameworkPropertyMetadata(typeof(ColorsSelector)));
        }

        public ColorsSelector()
        {
            // Must be set before SelectedColor is assigned below, because the change callback
            // reads it to decide which slot to write.
            _isForegroundMode = true;

            // Both slots start null, so a fresh control takes index 0 as foreground and index 1 as
            // background. ElementAt throws ArgumentOutOfRangeException if AvailableColors holds
            // fewer than two colors. Filling the foreground raises SelectedForegroundColorChanged.
            if (!this.SelectedForegroundColor.HasValue) { this.SelectedForegroundColor = this.AvailableColors.ElementAt(0); }
            if (!this.SelectedBackgroundColor.HasValue) { this.SelectedBackgroundColor = this.AvailableColors.ElementAt(1); }

            // Triggers the SelectedColor callback, which writes the same value back into the
            // foreground slot. A dependency property ignores a set to an equal value, so no second
            // foreground event fires.
            SelectedColor = SelectedForegroundColor;
        }
        #endregion

        #region Properties
        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public Color? SelectedBackgroundColor
        {
            get { return (Color?)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        public Color? SelectedForegroundColor
        {
            get { return (Color?)GetValue(SelectedForegroundColorProperty); }
            set { SetValue(SelectedForegroundColorProperty, value); }
        }

        public ObservableCollection<Color> AvailableColors
        {
            get { return (ObservableCollection<Color>)GetValue(AvailableColorsProperty); }
            set { SetValue(AvailableColorsProperty, value); }
        }
        #endregion

        #region Events
        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedBackgroundColorChanged
        {
            add { AddHandler(SelectedBackgroundColorChangedEvent, value); }
            remove { RemoveHandler(SelectedBackgroundColorChangedEvent, value); }
        }
        #endregion

        #region Methods

        #region Static methods for DDP handlers
        /// <summary>
        /// Runs after every change of SelectedColor. It writes the new value into the foreground or
        /// background slot according to _isForegroundMode, then raises SelectedColorChanged with
        /// the old and new values, then PropertyChanged with an empty name. Setting the slot
        /// properties directly never reaches this path, so SelectedColor does not follow them.
        /// </summary>
        private static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorSelector = (ColorsSelector)d;

            var color = (Color?)e.NewValue;

            if (colorSelector._isForegroundMode) { colorSelector.SelectedForegroundColor = (Color?)e.NewValue; }
            else { colorSelector.SelectedBackgroundColor = (Color?)e.NewValue; }
            
            colorSelector.OnSelectedColorChanged((Color?)e.OldValue, color);
            colorSelector.OnPropertyChanged(string.Empty);
        }
        
        /// <summary>
        /// Both slot callbacks only forward the old and new values to the matching routed event
        /// raiser; they do not touch SelectedColor.
        /// </summary>
        private static void OnSelectedBackgroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorsSelector)d)?.OnSelectedBackgroundColorChanged((Color?)e.OldValue, (Color?)e.NewValue);
        }
        
        private static void OnSelectedForegroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorsSelector)d)?.OnSelectedForegroundColorChanged((Color?)e.OldValue, (Color?)e.NewValue);
        }
        #endregion

        #region Methods to raise RoutedEvents
        /// <summary>
        /// Each raiser wraps the values in RoutedPropertyChangedEventArgs tagged with its own
        /// routed event; RaiseEvent then bubbles it upward from this control.
        /// </summary>
        private void OnSelectedColorChanged(Color? oldValue, Color? newValue)
        {
            var eventArgs =
                new RoutedPropertyChangedEventArgs<Color?>(oldValue, newValue)
                    {RoutedEvent = SelectedColorChangedEvent};

            RaiseEvent(eventArgs);
        }

        private void OnSelectedBackgroundColorChanged(Color? oldValue, Color? newValue)
        {
            var eventArgs =
                new RoutedPropertyChangedEventArgs<Color?>(oldValue, newValue)
                    {RoutedEvent = SelectedBackgroundColorChangedEvent};

            RaiseEvent(eventArgs);
        }

        private void OnSelectedForegroundColorChanged(Color? oldValue, Color? newValue)
        {
            var eventArgs =
                new RoutedPropertyChangedEventArgs<Color?>(oldValue, newValue)
                    {RoutedEvent = SelectedForegroundColorChangedEvent};

            RaiseEvent(eventArgs);
        }
        #endregion

        #region Events handlers
        /// <summary>
        /// Detaches the click handlers from the buttons of any earlier template before looking up
        /// the new ones. Re-templating therefore neither leaves old buttons wired nor attaches a
        /// handler twice. A missing or non-Button part becomes null through the as cast and is
        /// skipped.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_foregroundButton != null) { _foregroundButton.Click -= ForegroundButtonOnClick; }

            _foregroundButton = GetTemplateChild(ForegroundButtonPart) as Button;

            if (_foregroundButton != null) { _foregroundButton.Click += ForegroundButtonOnClick; }

            if (_backgroundButton != null) { _backgroundButton.Click -= BackgroundButtonOnClick; }

            _backgroundButton = GetTemplateChild(BackgroundButtonPart) as Button;

            if (_backgroundButton != null) { _backgroundButton.Click += BackgroundButtonOnClick; }
        }

        /// <summary>
        /// Switches to background editing, clearing the flag first so the callback writes to the
        /// background slot. For example, with foreground A and background B, SelectedColor goes
        /// from A to B, SelectedColorChanged reports A to B, and B is written back unchanged into
        /// the background slot. If both slots hold the same color no callback runs, which is why
        /// PropertyChanged is raised here as well.
        /// </summary>
        private void BackgroundButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            _isForegroundMode = false;
            SelectedColor = SelectedBackgroundColor;
            OnPropertyChanged(string.Empty);

        }

        /// <summary>
        /// Mirror of the background handler: sets foreground mode, then loads the stored foreground
        /// color into SelectedColor.
        /// </summary>
        private void ForegroundButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            _isForegroundMode = true;
            SelectedColor = SelectedForegroundColor;
            OnPropertyChanged(string.Empty);
        }
        #endregion

        /// <summary>
        /// Returns ten opaque colors, since FromRgb sets alpha to 255. Order matters, because the
        /// constructor takes entries 0 and 1 as the default foreground and background.
        /// </summary>
        private static ObservableCollection<Color> GetAvailableColors()
        {
            var availableColors = new ObservableCollection<Color>
                                      {
                                          System.Windows.Media.Color.FromRgb(254, 254, 254),
                                          System.Windows.Media.Color.FromRgb(2, 254, 255),
                                          System.Windows.Media.Color.FromRgb(252, 177, 60),
                                          System.Windows.Media.Color.FromRgb(219, 222, 31),
                                          System.Windows.Media.Color.FromRgb(3, 167, 158),
                                          System.Windows.Media.Color.FromRgb(1, 1, 1),
                                          System.Windows.Media.Color.FromRgb(244, 252, 167),
                                          System.Windows.Media.Color.FromRgb(101, 45, 146),
                                          System.Windows.Media.Color.FromRgb(194, 37, 48),
                                          System.Windows.Media.Color.FromRgb(231, 231, 231)
                                      };
            return availableColors;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is passed; the
        /// calls in this class pass an empty string instead.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        } 
        #endregion

        #endregion
    }
}
