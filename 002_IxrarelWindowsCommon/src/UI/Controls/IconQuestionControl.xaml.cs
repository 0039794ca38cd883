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
        /// Two-way by default, so a binding on this property writes back to its source unless the
        /// binding sets another mode.
        /// </summary>
        public static readonly DependencyProperty QuestionToolTipProperty =
                DependencyProperty.Register("QuestionToolTip", typeof(string),
                typeof(IconQuestionControl),
                new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnToolTipPropertyPropertyChanged));

        /// <summary>
        /// Two-way by default, like the tooltip property; the brush is only stored and announced
        /// here, never drawn by this file.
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
        /// The three changed events bubble, so a parent can handle them without subscribing to each
        /// icon.
        /// </summary>
        public static readonly RoutedEvent ToolTipPropertyChangedEvent = EventManager.RegisterRoutedEvent("ToolTipPropertyChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(IconQuestionControl));
        public static readonly RoutedEvent QuestionBackgroundChangedEvent = EventManager.RegisterRoutedEvent("QuestionBackgroundChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(IconQuestionControl));
        public static readonly RoutedEvent QuestionForegroundChangedEvent = EventManager.RegisterRoutedEvent("QuestionForegroundChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(IconQuestionControl));

        public IconQuestionControl()
        {

            InitializeComponent();
           
        }

        /// <summary>
        /// These plain properties are separate from the dependency properties above; bindings and
        /// SetValue go through the registered properties, not these.
        /// </summary>
        public string QuestionToolTip { get; set; }
        public Brush QuestionBackground { get; set; }
        public Brush QuestionForeground { get; set; }

        /// <summary>
        /// Runs only when the stored value really changes, so setting the same string again raises
        /// no event.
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
        /// The args are built before the plain property is updated, so handlers see the old and new
        /// brush of the dependency property.
        /// </summary>
        private void OnQuestionForegroundChanged(Brush oldValue, Brush newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<Brush>(oldValue, newValue) { RoutedEvent = QuestionForegroundChangedEvent };
            this.QuestionForeground = newValue;
            RaiseEvent(args);


        }
        private static void OnQuestionBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as IconQuestionControl)?.OnQuestionBackgroundChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        private void OnQuestionBackgroundChanged(Brush oldValue, Brush newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<Brush>(oldValue, newValue) { RoutedEvent = QuestionBackgroundChangedEvent };
            this.QuestionBackground = newValue;
            RaiseEvent(args);
        }

        private void OnToolTipChanged(string oldValue, string newValue)
        {
            var args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue) { RoutedEvent = ToolTipPropertyChangedEvent };
            // The string is copied into the built-in ToolTip, which is what shows on hover; null
            // clears the tooltip.
            this.ToolTip = newValue;
            RaiseEvent(args);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nothing in this control calls this, so PropertyChanged is never raised from here.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
