// Stand-ins for MahApps.Metro's controls (library not served): plain WPF controls that do what
// their names say.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MahApps.Metro.Controls
{
    public class MetroTabControl : TabControl
    {
    }

    public class MetroProgressBar : ProgressBar
    {
    }

    /// <summary>
    /// An on/off switch drawn as a check box with its Header beside it.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(ToggleSwitch), new PropertyMetadata(null));

        public event EventHandler IsCheckedChanged;

        public ToggleSwitch()
        {
            SetBinding(ContentProperty, new Binding(nameof(Header)) { Source = this });
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnIndeterminate(RoutedEventArgs e)
        {
            base.OnIndeterminate(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum Position
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// A panel at one edge of the window, shown while IsOpen.
    /// </summary>
    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register(nameof(Position), typeof(Position), typeof(Flyout), new PropertyMetadata(Position.Left, OnStateChanged));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Flyout),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnStateChanged));

        public Flyout()
        {
            UpdateState();
        }

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Flyout)d).UpdateState();
        }

        private void UpdateState()
        {
            Visibility = IsOpen ? Visibility.Visible : Visibility.Collapsed;
            HorizontalAlignment = Position == Position.Left ? HorizontalAlignment.Left
                : Position == Position.Right ? HorizontalAlignment.Right : HorizontalAlignment.Stretch;
            VerticalAlignment = Position == Position.Top ? VerticalAlignment.Top
                : Position == Position.Bottom ? VerticalAlignment.Bottom : VerticalAlignment.Stretch;
        }
    }

    /// <summary>
    /// Holds a window's flyouts, laid over one another.
    /// </summary>
    public class FlyoutsControl : ItemsControl
    {
        public FlyoutsControl()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)));
        }
    }
}
