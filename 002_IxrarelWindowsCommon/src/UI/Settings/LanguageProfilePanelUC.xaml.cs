/*
 * Code-behind for the language profile panel. The constructor takes the voice service and view
 * model from SettingsWindow's container and sets DataContext before InitializeComponent, so
 * bindings resolve as the XAML loads. Test buttons speak short samples through the active voices.
 * Other handlers forward changes to the view model.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.Voices;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    ///     Interaction logic for LanguageProfilePanelUC.xaml
    /// </summary>
    public partial class LanguageProfilePanelUC
    {
        private readonly IAppVoiceService _appVoiceService;

        public LanguageProfilePanelUC()
        {
            _appVoiceService = SettingsWindow.AppComponentContainer.Resolve<IAppVoiceService>();

            LanguageProfileViewModel vm =
                SettingsWindow.AppComponentContainer.Resolve<LanguageProfileViewModel>();
            DataContext = vm;

            InitializeComponent();
            

            // This is set after InitializeComponent because named XAML elements such as
            // DialectSelection exist only after that call.
            DialectSelection.IxrarelProductConfig = SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>();
        }


        private void PlayVoiceButton_Click(object sender, RoutedEventArgs e)
        {
            _appVoiceService.ActiveVoice.Speak("Test 1 2 3");
        }

        private void PlayPhoneVoiceButton_Click(object sender, RoutedEventArgs e)
        {
            _appVoiceService.ActivePhoneVoice.SayLetterSound("a");
            // Each pause blocks the handler's thread, so the panel does not respond for about two
            // seconds while the three letters play.
            Thread.Sleep(1000);
            _appVoiceService.ActivePhoneVoice.SayLetterSound("b");
            Thread.Sleep(1000);
            _appVoiceService.ActivePhoneVoice.SayLetterSound("c");
        }

        /// <summary>
        /// The cast relies on DataContext still being the view model set in the constructor.
        /// </summary>
        private void ToggleSwitch_OnIsCheckedChanged(object sender, System.EventArgs e)
        {
            ((LanguageProfileViewModel) DataContext).UpdateWordlists();
        }

        private void PlaySuggestionVoiceButton_OnClick(object sender, RoutedEventArgs e)
        {
            _appVoiceService.ActiveSuggestionVoice.Speak("Test");
        }

        private void CompoundsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // When the selection becomes null, the view model's current compounds mode is selected
            // again, so the box never stays empty.
            if (CompoundsComboBox.SelectedValue == null)
            {
                CompoundsComboBox.SelectedValue = ((LanguageProfileViewModel) DataContext).ActiveSpellerCompoundsMode;
            }

        }
    }
}
