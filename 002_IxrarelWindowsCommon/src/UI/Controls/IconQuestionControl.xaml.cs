/*
 * Shows a question icon whose tooltip text, background brush and foreground brush are dependency
 * properties that bind two-way by default. A change to any of them goes from a static callback to
 * an instance method, which raises a matching bubbling routed event carrying the old and new
 * values. The tooltip change also copies the new text into the control's own ToolTip. The class
 * also exposes a PropertyChanged event, raised through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Интерфейс взаимодействия для IconQuestionControl.xaml
    /// </summary>
    public partial class IconQuestionControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to null, so no tooltip text is set until a value arrives; every later change
        /// runs OnToolTipPropertyPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty QuestionToolTipProperty =
                DependencyProperty.Register("QuestionToolTip", typeof(string),
                typeof(IconQuestionControl),
                new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnToolTipPropertyPropertyChanged));

        /// <summary>
        /// Defaults to a null brush; each change raises QuestionBackgroundChangedEvent through
        /// OnQuestionBackgroundPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty QuestionBackgroundProperty =
                DependencyProperty.Register("QuestionBackground", typeof(Brush),
                typeof(IconQuestionControl),
                new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnQuestionBackgroundPropertyChanged));

        public static readonly DependencyProperty QuestionForegroundProperty =
                DependencyProperty.Register("QuestionForeground", typeof(Brush),
                typeof(IconQuestionControl),
                new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnQuestionForegroundPropertyChanged));

        /// <summary>
        /// These events bubble, so handlers on any ancestor element can observe the changes; each
        /// event is typed to its property's value type, string or Brush.
        /// </summary>
        public static readonly RoutedEvent ToolTipPropertyChangedEvent = EventManager.RegisterRoutedEvent("ToolTipPropertyChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(IconQuestionControl));
        public static readonly RoutedEvent QuestionBackgroundChangedEvent = EventManager.RegisterRoutedEvent("QuestionBackgroundChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(IconQuestionControl));
        public static readonly RoutedEvent QuestionForegroundChangedEvent = EventManager.RegisterRoutedEvent("QuestionForegroundChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(IconQuestionControl));

        public IconQuestionControl()
        {

            InitializeComponent();
           
        }

        /// <summary>
        /// These properties wrap the dependency properties above; bindings and SetValue go through
        /// the registered properties as well.
        /// </summary>
        public string QuestionToolTip
        {
            get => (string)GetValue(QuestionToolTipProperty);
            set => SetValue(QuestionToolTipProperty, value);
        }
        public Brush QuestionBackground
        {
            get => (Brush)GetValue(QuestionBackgroundProperty);
            set => SetValue(QuestionBackgroundProperty, value);
        }
        public Brush QuestionForeground
        {
            get => (Brush)GetValue(QuestionForegroundProperty);
            set => SetValue(QuestionForegroundProperty, value);
        }

        /// <summary>
        /// WPF passes the owning object as d; the as cast yields null for any other type, and the
        /// ?. call then does nothing.
        /// </summary>
        private static void OnToolTipPropertyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IconQuestionControl)?.OnToolTipChanged((string)e.OldValue, (string)e.NewValue);
        }
        private static void OnQuestionForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IconQuestionControl)?.OnQuestionForegroundChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

       
        /// <summary>
        /// The args carry the old and new brush of the dependency property.
        /// </summary>
        private void OnQuestionForegroundChanged(Brush oldValue, Brush newValue)
        {
            // The property system has already stored the new value when this runs, so a handler
            // reading QuestionForeground gets newValue.
            var args = new RoutedPropertyChangedEventArgs<Brush>(oldValue, newValue) { RoutedEvent = QuestionForegroundChangedEvent };
            RaiseEvent(args);


        }
        private static void OnQuestionBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IconQuestionControl)?.OnQuestionBackgroundChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        private void OnQuestionBackgroundChanged(Brush oldValue, Brush newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<Brush>(oldValue, newValue) { RoutedEvent = QuestionBackgroundChangedEvent };
            RaiseEvent(args);
        }

        private void OnToolTipChanged(string oldValue, string newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue) { RoutedEvent = ToolTipPropertyChangedEvent };
            // ToolTip is assigned before the event is raised, so handlers already see the new
            // tooltip; a null value leaves the control with no tooltip.
            this.ToolTip = newValue;
            RaiseEvent(args);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when the argument is
        /// omitted.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
