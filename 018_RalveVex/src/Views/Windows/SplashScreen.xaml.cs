/*
 * Shows a splash window while the engine loads. A DispatcherTimer polls App.Engine every 200 ms
 * and copies its progress message and percentage into dependency properties, which the window's
 * XAML can display. When the native window source is ready, the splash loads a background image
 * chosen by build, sets the version text, and shows or hides the imgSTT image according to
 * App.GlobalState.IsSvensk.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Talsatec;
using static Talsatec.PathUtils;
using RalveVex.Resources;
using Microsoft.Win32;

namespace RalveVex.Views.Windows
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        /// <summary>
        /// The background image
        /// </summary>
        public static readonly DependencyProperty BackgroundImageProperty =
            DependencyProperty.Register("BackgroundImage", typeof(BitmapImage),
            typeof(SplashScreen));

        public BitmapImage BackgroundImage
        {
            get { return (BitmapImage)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        /// <summary>
        /// The progress
        /// 0 - 100
        /// </summary>
        public static readonly DependencyProperty LoadProgressProperty =
            DependencyProperty.Register("LoadProgress", typeof(double), typeof(SplashScreen));
        public double LoadProgress
        {
            get { return (double)GetValue(LoadProgressProperty); }
            set { SetValue(LoadProgressProperty, value); }
        }

        /// <summary>
        /// The progress text
        /// </summary>
        public static readonly DependencyProperty LoadProgressTextProperty =
            DependencyProperty.Register("LoadProgressText", typeof(string), typeof(SplashScreen));
        public string LoadProgressText
        {
            get { return (string)GetValue(LoadProgressTextProperty); }
            set { SetValue(LoadProgressTextProperty, value); }
        }

        /// <summary>
        /// The version text
        /// </summary>
        public static readonly DependencyProperty VersionTextProperty =
            DependencyProperty.Register("VersionText", typeof(string), typeof(SplashScreen));
        public string VersionText
        {
            get { return (string)GetValue(VersionTextProperty); }
            set { SetValue(VersionTextProperty, value); }
        }

        private DispatcherTimer StatusUpdater;

        public SplashScreen()
        {
            try
            {
                InitializeComponent();

                // Only CLSSV builds that report HasStava change the program-name text on the
                // splash.
                if (FeaturesUtils.RalveVexBuild == RalveVexBuildEnum.CLSSV && FeaturesUtils.HasStava)
                {
                    SplashScreenProgramName.Text = "med Stavning ";
                }

                // The timer runs on the UI dispatcher, so its Tick handler can set dependency
                // properties directly.
                StatusUpdater = new DispatcherTimer();
                StatusUpdater.Interval = new TimeSpan(0, 0, 0, 0, 200); // Check every .2 seconds
                StatusUpdater.Tick += new EventHandler(StatusTextUpdater_Tick);
                StatusUpdater.Start();
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        /// <summary>
        /// Handles the Tick event of the StatusTextUpdater control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void StatusTextUpdater_Tick(object sender, EventArgs e)
        {
            // App.Engine can still be null when the first ticks fire, so the handler skips them
            // until the engine exists.
            if (App.Engine != null)
            {
                LoadProgressText = App.Engine.ProgressMessage;
                LoadProgress = App.Engine.ProgressPercentage;
            }
        }

        /// <summary>
        /// Handles the SourceInitialized event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // The splash table is indexed by the build's splash key, and the entry's string
                // form becomes the image URI.
                Uri imageUri = new Uri(ResourceHelper.Splash[FeaturesUtils.BuildForSplashScreen].ToString());
                BackgroundImage = ResourceHelper.GetImage(imageUri);

                VersionText = App.RalveVexVersionString;

                // The imgSTT image is visible only when IsSvensk is true and is hidden, while
                // still taking up layout space, otherwise.
                switch (App.GlobalState.IsSvensk)
                {
                    case true:
                        imgSTT.Visibility = Visibility.Visible;
                        break;

                    case false:
                        imgSTT.Visibility = Visibility.Hidden;
                        break;

                }

                // The progress text starts empty until the first tick after App.Engine exists.
                LoadProgressText = "";
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }
    }
}
