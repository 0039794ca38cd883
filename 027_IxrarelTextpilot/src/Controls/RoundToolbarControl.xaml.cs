using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixrarel.Textpilot.Controls
{
    /// <summary>
    /// Textpilot's toolbar, docked at the bottom of the screen: the round activation button
    /// (ButBox), reading with its speed, prediction, document check, dictionary, language profile,
    /// editor or MP3, settings, help and exit, as the hot keys name them. Root is the part the
    /// app-bar docks.
    /// </summary>
    public partial class RoundToolbarControl
    {
        public RoundToolbarControl()
        {
            InitializeComponent();
            // The stored speed is shown before the handler is joined, so showing it changes nothing.
            speechSpeedSlider.Value = Speechsettings.ReadingSpeed;
            speechSpeedSlider.ValueChanged += SpeechSpeedSlider_ValueChanged;
        }

        protected override ToggleButton GetPlayStopReadingTextButton()
        {
            return playStopReadingTextButton;
        }

        protected override Slider GetSpeechSpeedSlider()
        {
            return speechSpeedSlider;
        }

        protected override Button GetOpenDictionaryButton()
        {
            return openDictionaryButton;
        }

        protected override Button GetSpellCheckDocButton()
        {
            return spellCheckDocButton;
        }
    }
}
