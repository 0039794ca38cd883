/*
 * A popup window of speech controls that shares the caller's view model as its DataContext and
 * passes slider changes to a handler the caller supplies. Each time it becomes visible it has the
 * view model refresh its toolbar-size values, sizes itself from them and starts a three-second
 * timer. Each mouse move restarts that countdown, and the window hides itself when the timer fires
 * or when it loses activation.
 */
using Ixrarel.LingX.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixrarel.LingX.Controls
{
    public partial class SpeechControlsWindow
    {
        DispatcherTimer timer = new DispatcherTimer();

        public SpeechControlsWindow(object dataContext, RoutedPropertyChangedEventHandler<double> speechSpeedSlider_ValueChanged)
        {
            // The DataContext is set before InitializeComponent, so the XAML bindings already have
            // the view model when they are created.
            DataContext = dataContext;
            InitializeComponent();
            
            // This must follow InitializeComponent, because that call is what creates
            // speechSpeedSlider.
            this.speechSpeedSlider.ValueChanged += speechSpeedSlider_ValueChanged;
            
            IsVisibleChanged += SpeechControlsWindow_IsVisibleChanged;
            MouseMove += SpeechControlsWindow_MouseMove;
            
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += Timer_Tick;
        }
        
        private void SpeechControlsWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, and only the change to visible does the refresh and starts
            // the timer.
            if ((bool) e.NewValue)
            {
                ((MainViewModel) DataContext).Update(nameof(MainViewModel.ToolbarPopupBaseSize));
                ((MainViewModel) DataContext).Update(nameof(MainViewModel.ToolbarPopupSliderMargin));
                ((MainViewModel) DataContext).Update(nameof(MainViewModel.ToolbarInternalSize));
                ((MainViewModel) DataContext).Update(nameof(MainViewModel.ArrowScale));
                
                Width = ((MainViewModel) DataContext).ToolbarPopupWidth;
                Height = ((MainViewModel) DataContext).ToolbarSpellcheckInternalWidth;

                StartTimer();
            }
        }

        private void Cancel_EventHandling(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }


        private void StartTimer()
        {
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            // Hide keeps the window instance, so the same window can be shown again later.
            Hide();
        }
    
        private void SpeechControlsWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // Stopping and then starting resets the full three-second interval, so the window
            // stays up while the mouse keeps moving.
            timer.Stop();
            timer.Start();
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            Hide();

            //Needed to ensure that the next time the main window is shown, that its focus isn't broken
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.Focus();
        }
    }
}
