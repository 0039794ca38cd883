/*
 * Lets the user pick a colour from preset buttons or from a ColorDialog and passes the choice to
 * subscribers of ColorSelected. A preset pick also closes the window and posts an analytics event
 * with the colour as RGB hex. Any exception in either handler is logged rather than rethrown.
 */
using Talsatec;
using RalveVex.Utility;
using RalveVex.Views.Components;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalveVex.Views.Windows
{
    /// <summary>
    /// Interaction logic for ColorWindow.xaml
    /// </summary>
    public partial class ColorWindow : Window
    {
        /// <summary>
        /// Raised with the chosen brush; the sender is the clicked button or the ColorDialog.
        /// </summary>
        public event EventHandler<ColorSelectedArgs> ColorSelected;

        public ColorWindow()
        {
            InitializeComponent();
        }

        private void BtnColour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button b = sender as Button;

                if (b != null)
                {
                    ColorSelected.Invoke(sender, new ColorSelectedArgs(b.Background));
                    Close();

                    var postEvent = new Jalnetro.Components.GoogleAnalytics4.Event("TextFontColourChanged", "Settings", "NA");
                    // If the button's background is not a SolidColorBrush, this cast throws into
                    // LogError after subscribers were already notified.
                    System.Windows.Media.SolidColorBrush solidColorBrush = (System.Windows.Media.SolidColorBrush)b.Background;
                    postEvent.AddProperty("colour_value", Analytics.ColorToRGBHex(solidColorBrush.Color));
                    Talsatec.GA4Helper.GoogleAnalytics4.GA4.PostEvent(postEvent);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnMoreColours_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RalveVex.Views.Components.ColorDialog colorDialog = new ColorDialog();

                if (colorDialog.SelectColor())
                {
                    // Unlike a preset pick, this path leaves the window open and posts no
                    // analytics.
                    ColorSelected?.Invoke(colorDialog, new ColorSelectedArgs(colorDialog.Color));
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
    }
}
