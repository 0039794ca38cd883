/*
 * Popup holding a speech speed slider that hides itself after three seconds without mouse
 * movement, or as soon as it loses activation. The caller supplies the data context and a handler
 * that is attached to the slider's ValueChanged event. Each time the window becomes visible, it
 * refreshes size-related bindings, sizes itself from the view model and starts the idle timer.
 * Mouse movement restarts that timer.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Toolbar;

namespace Ixrarel.Windows.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for VoiceSpeedPopupWindow.xaml
    /// </summary>
    public partial class VoiceSpeedPopupWindow
    {
        /// <summary>
        /// Timer to close the speech controls window after an amount of idle time.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        public VoiceSpeedPopupWindow(object dataContext, RoutedPropertyChangedEventHandler<double> speechSpeedSlider_ValueChanged)
        {
            DataContext = dataContext;

            InitializeComponent();

            // The handler is attached after InitializeComponent because SpeechSpeedSlider only
            // exists once the XAML has loaded.
            SpeechSpeedSlider.ValueChanged += speechSpeedSlider_ValueChanged;

            IsVisibleChanged += SpeechControlsWindow_IsVisibleChanged;

            MouseMove += SpeechControlsWindow_MouseMove;

            // Three seconds of idle time before the popup hides.
            _timer.Interval = TimeSpan.FromSeconds(3);
            _timer.Tick += TimerTick;
        }

        private void SpeechControlsWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The data context must be both a ViewModelBase and an
            // IToolbarVoiceSpeedPopupViewModel; otherwise these casts throw.
            if ((bool)e.NewValue)
            {
                //This will set the correct width and height of the slider.
                ((ViewModelBase)DataContext).OnPropertyChanged("ToolbarPopupBaseSize");
                ((ViewModelBase)DataContext).OnPropertyChanged("ToolbarPopupSliderMargin");
                ((ViewModelBase)DataContext).OnPropertyChanged("ToolbarInternalSize");
                ((ViewModelBase)DataContext).OnPropertyChanged("ArrowScale");
                // Sizes are read after the notifications so the window matches the view model's
                // current toolbar dimensions.
                Width = (double)((IToolbarVoiceSpeedPopupViewModel)DataContext).ToolbarPopupWidth;
                Height = (double)((IToolbarVoiceSpeedPopupViewModel)DataContext).ToolbarPopupHeight;
            }

            if ((bool) e.NewValue)
            {
                // Code for window is shown
                StartCloseTimer();
            }
        }

        public Slider GetSpeechSpeedSlider()
        {
            return SpeechSpeedSlider;
        }

        /// <summary>
        /// When run for a Closing event, this cancels it, so the window is hidden and reused
        /// instead of destroyed.
        /// </summary>
        private void SpeechControlsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void StartCloseTimer()
        {
            _timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // The timer stops itself first so it fires once per idle period, and Hide keeps the
            // window for the next showing.
            Hide();
        }

        private void SpeechControlsWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Stopping and starting again resets the countdown, so the three seconds run from the
            // latest mouse move.
            _timer.Stop();
            _timer.Start();
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);

            // Losing activation hides the popup at once, then activation and focus go back to the
            // application's main window.
            Hide();

            //Activate the main window
            System.Windows.Application.Current.MainWindow.Activate();
            System.Windows.Application.Current.MainWindow.Focus();
        }
    }
}
