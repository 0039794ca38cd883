using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalveVex.Views.Components;
using Jalnetro.Components.GoogleAnalytics4;
using Talsatec;
using static Talsatec.GA4Helper.GoogleAnalytics4;
using RalveVex.Utility;

namespace RalveVex.Views.Windows
{
    /// <summary>
    /// Interaction logic for BasicColorWindow.xaml
    /// </summary>
    public partial class BasicColorWindow : Window
    {
        /// <summary>
        /// Provides event that fires when one of the colours is selected by the user
        /// </summary>
        public event EventHandler<BasicColorSelectedArgs> ColorSelected;

        /// <summary>
        /// Constructor
        /// </summary>
        public BasicColorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires the ColorSelected event if the sender was a button
        /// </summary>
        private void BtnColour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button b = sender as Button;

                if (b != null)
                {
                    // Tag holds the colour index 0 to 15 from the XAML; a non-numeric Tag throws
                    // and is logged. With no subscriber ColorSelected is null and the call throws
                    // before Close, so nothing closes or posts.
                    ColorSelected(b, new BasicColorSelectedArgs(int.Parse(b.Tag.ToString()), b.Background));
                    // The window closes before analytics is sent, so a failure in posting does not
                    // keep the picker open.
                    Close();

                    // Send action to Google Analytics
                    Event analyticsEvent = new Event("TextHighlightColourChanged", "Settings", "NA");
                    // Every button's Background is a named colour, which gives a SolidColorBrush;
                    // any other brush type would throw here and only the event would be skipped.
                    SolidColorBrush brush = (SolidColorBrush)b.Background;
                    analyticsEvent.AddProperty("colour_value", Analytics.ColorToRGBHex(brush.Color));
                    GA4.PostEvent(analyticsEvent);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }

        }
    }
}
