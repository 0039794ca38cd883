/*
 * Speech settings: which words and sentences are read, speech for typed characters, reading speed,
 * overlay and on-screen reading, and the reading font and background.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Ixrarel.Windows.Common.Settings
{
    public interface ISpeechsettings: Ixrarel.Windows.Settings.ISettings, INotifyPropertyChanged

    {
        bool ReadCorrectWords { get; set; }

        bool ReadMisspelledWords { get; set; }

        bool ReadSentences { get; set; }

        /// <summary>
        /// Takes a CharacterSpechType value, where None equals DisableSpeech.
        /// </summary>
        CharacterSpechType ActiveCharacterSpechOption { get; set; }

        bool ReadSuggestionOnHover { get; set; }

        bool ReadInOverlayWindow { get; set; }

        int ReadingSpeed { get; set; }

        bool ReadFromScreen { get; set; }

        TypefaceEx Font { get; set; }
        
        Color BackgroundColor { get; set; }
    }
}
