/*
 * Default speech settings, given as DefaultValue attributes. The properties without an attribute
 * (the three Read*Words/Sentences flags, ReadInOverlayWindow, ReadFromScreen) have no declared
 * default and start false.
 */
using System.ComponentModel;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Settings;

namespace Ixrarel.LingX.Settings
{
    public class DefaultSpeechsettings : ISpeechsettings
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public ISettingsStore SettingsStore { get; }   
        
        [DefaultValue("#8cda74")]
        public System.Windows.Media.Color BackgroundColor { get; set; }
        public bool ReadCorrectWords { get; set; }
        public bool ReadMisspelledWords { get; set; }
        public bool ReadSentences { get; set; }
        [DefaultValue(CharacterSpechType.None)]
        public CharacterSpechType ActiveCharacterSpechOption { get; set; }
        [DefaultValue(true)]
        public bool ReadSuggestionOnHover { get; set; }
        public bool ReadInOverlayWindow { get; set; }

        /// <summary>
        /// The default reading speed is 2 on whatever scale the speech settings use.
        /// </summary>
        [DefaultValue(2)]
        public int ReadingSpeed { get; set; }
        public bool ReadFromScreen { get; set; }
        /// <summary>
        /// The font default uses the same Key=Value string as the correction and prediction font.
        /// </summary>
        [DefaultValue("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false")]
        public TypefaceEx Font { get; set; }
    }
}
