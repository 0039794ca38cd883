/*
 * Holds the default speech options: which words or sentences are read aloud, reading speed,
 * character speech, and the font and background colour used while reading.
 */
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using MahApps.Metro;

namespace Ixrarel.Textpilot.Settings
{
    using Ixrarel.Windows.Common.Settings;
    using Ixrarel.Windows.Settings;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using Ixrarel.Windows.Common;
    using Ixrarel.Windows.Common.PredictionCorrection;
    using Ixrarel.Windows.Common.UI.Toolbar;
    using System.ComponentModel;
    using Ixrarel.Windows.Interop.HookListeners.HotKeys;
    using System.Windows.Interop;

    /// <summary>
    /// Every property is a plain auto-property, and only five carry a DefaultValue.
    /// ReadCorrectWords, ReadMisspelledWords, ReadSentences, ReadInOverlayWindow and ReadFromScreen
    /// therefore start false and stay false unless assigned.
    /// </summary>
    public class DefaultSpeechsettings : ISpeechsettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [NonSerialized]
        private ISettingsStore persistStore;

        public ISettingsStore SettingsStore { get { return persistStore; } }

        public bool ReadCorrectWords { get; set; }

        public bool ReadMisspelledWords { get; set; }

        public bool ReadSentences { get; set; }

        [DefaultValue(CharacterSpechType.None)]
        public CharacterSpechType ActiveCharacterSpechOption { get; set; }

        [DefaultValue(true)]
        public bool ReadSuggestionOnHover { get; set; }

        public bool ReadInOverlayWindow { get; set; }

        /// <summary>
        /// ReadingSpeed is a plain int defaulting to 2, and no range is checked here.
        /// </summary>
        [DefaultValue(2)]
        public int ReadingSpeed { get; set; }

        public bool ReadFromScreen { get; set; }

        [DefaultValue("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false")]
        public TypefaceEx Font { get; set; }

        [DefaultValue("#8cda74")]
        public Color BackgroundColor { get; set; }
    }
}
