/*
 * Toolbar code-behind that hands the base toolbar class its play/stop, dictionary and spell-check
 * buttons and a speech-speed slider that lives in a separate popup window, and routes user actions
 * into the MainViewModel used as DataContext. The popup window is created once in the constructor,
 * shares the toolbar's data context and receives the slider's value-changed handler. Its
 * visibility is mirrored into IsReadingOptionsVisible on the view model. The help button and the
 * speech-controls tooltip event both open it just below the toolbar. Language-profile clicks and
 * the drop-down closing write ActiveLanguageProfile on the same view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.LingX.ViewModels;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Ixrarel.Windows.Logger;

namespace Ixrarel.LingX.Controls
{
    public partial class ToolbarControl
    {
        private VoiceSpeedPopupWindow _voiceSpeedPopupWindow;
        private static readonly ILogger Log = Logger.Current.Get(typeof(ToolbarControl));

        public ToolbarControl(object dataContext)
        {
            // The data context is set before InitializeComponent, so XAML bindings resolve against
            // it as soon as they are created.
            DataContext = dataContext;
            InitializeComponent();

            if (_voiceSpeedPopupWindow == null)
            {
                _voiceSpeedPopupWindow = new VoiceSpeedPopupWindow(dataContext, SpeechSpeedSlider_ValueChanged);
            }

            // Every show or hide of the popup, from either opening path, reaches the view model
            // through this subscription.
            _voiceSpeedPopupWindow.IsVisibleChanged += SpeechControlsPopup_IsVisibleChanged;

            ColorInitial =
                (SolidColorBrush)Application.Current.Resources["BlackBrush"];
        }

        /// <summary>
        /// Every handler here casts DataContext to MainViewModel, so the toolbar must be
        /// constructed with one. After storing the new visibility, Update is called with that
        /// property's name.
        /// </summary>
        private void SpeechControlsPopup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((MainViewModel)DataContext).IsReadingOptionsVisible = (bool)e.NewValue;
            ((MainViewModel)DataContext).Update(nameof(ViewModels.MainViewModel.IsReadingOptionsVisible));
        }

        /// <summary>
        /// The menu button and the popup of its submenu (a part of the menu item's template, there
        /// once the toolbar has loaded).
        /// </summary>
        public MenuItem ShareButton => rootMenuItem;
        public Popup SubmenuPopup => (Popup)rootMenuItem.Template.FindName("PART_Popup", rootMenuItem);

        protected override ToggleButton GetPlayStopReadingTextButton()
        {
            return playStopReadingTextButton;
        }

        protected override Slider GetSpeechSpeedSlider()
        {
            // The slider belongs to the popup window, which is why the popup must exist before the
            // base class asks for it.
            return _voiceSpeedPopupWindow.GetSpeechSpeedSlider();
        }

        protected override Button GetOpenDictionaryButton()
        {
            return openDictionaryButton;
        }

        protected override Button GetSpellCheckDocButton()
        {
            return spellCheckDocButton;
        }

        private void LanguageProfile_SelectionChanged(object sender, MouseButtonEventArgs e)
        {
            // The profile comes from the DataContext of the clicked Image or TextBlock. A click on
            // any other element leaves it null, and null is then assigned as the active profile.
            LanguageProfile selectedLanguageProfile = null;
            Image imageLanguageProfile = e.Source as Image;
            if (imageLanguageProfile != null)
            {
                selectedLanguageProfile = (LanguageProfile)imageLanguageProfile.DataContext;
            }

            TextBlock tb = e.Source as TextBlock;
            if (tb != null)
            {
                selectedLanguageProfile = (LanguageProfile)tb.DataContext;
            }

            ((MainViewModel)DataContext).ActiveLanguageProfile = selectedLanguageProfile;
        }

        private void SpeechControlsPopup_IsOpenChanged(object sender, ToolTipEventArgs e)
        {
            // While the popup is already visible, nothing is repositioned or re-activated.
            if (_voiceSpeedPopupWindow.IsVisible) return;

            try
            {
                // The point (0, ActualHeight) is the toolbar's bottom-left corner, so the popup
                // opens directly under the toolbar's left edge.
                var screenPoint = new Point(0, this.ActualHeight);
                screenPoint = PointToScreen(screenPoint);

                // PointToScreen gives device pixels, and the converter turns them into the WPF
                // units that Left and Top use.
                Point location = PointToWpfCoordinateConverter.CalculatePoint(screenPoint);
                _voiceSpeedPopupWindow.Background = FindResource("GrayBrush21") as Brush;
                _voiceSpeedPopupWindow.Left = location.X;
                _voiceSpeedPopupWindow.Top = location.Y;
                _voiceSpeedPopupWindow.Show();

            }
            catch (System.Exception ex)
            {
                // A failure while positioning or showing is only logged. Activate and Focus below
                // still run.
                Log.Warn("Exception when SpeechControlsWindow positioning window", ex);
            }

            _voiceSpeedPopupWindow.Activate();
            _voiceSpeedPopupWindow.Focus();
        }

        public double GetActualWidth()
        {
            //Force update of actual size:
            //https://stackoverflow.com/questions/6552070/how-do-i-get-width-as-18-dips-in-wpf/6552099#6552099
            toolbarGrid.HorizontalAlignment = HorizontalAlignment.Left;
            toolbarGrid.UpdateLayout();
            double result = toolbarGrid.ActualWidth;

            //Reset alignment:
            toolbarGrid.HorizontalAlignment = HorizontalAlignment.Stretch;

            return result;
        }

        private void LanguageProfileToolbarButtonDropDownClosed(object sender, System.EventArgs e)
        {
            // Clearing the profile and then restoring it makes the second assignment a real change
            // of value, so a setter that ignores unchanged values still reacts even though the
            // same profile is kept.
            var currProfile = ((MainViewModel)DataContext).ActiveLanguageProfile;
            ((MainViewModel)DataContext).ActiveLanguageProfile = null;

            ((MainViewModel)DataContext).ActiveLanguageProfile = currProfile;
        }

        private void OnHelpButtonClicked(object sender, RoutedEventArgs e)
        {
            // Both arguments are null because the handler reads neither of them.
            SpeechControlsPopup_IsOpenChanged(null, null);
        }
    }
}
