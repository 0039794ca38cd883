/*
 * Provides the default user-level settings: culture, toolbar size, account fields, sounds, speech
 * options, colours and fonts. The three nested groups (correction and prediction, speech, hot
 * keys) are getters that build a fresh Default* object on each read, so a change made through one
 * read is gone by the next. The other values are auto-properties whose defaults sit in
 * DefaultValue metadata for a reader to apply.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using MahApps.Metro;

namespace Ixrarel.Textpilot.Settings
{
    using Ixrarel.Windows.Common;
    using Ixrarel.Windows.Common.LanguageProfiles;
    using Ixrarel.Windows.Common.PredictionCorrection;
    using Ixrarel.Windows.Common.Settings;
    using Ixrarel.Windows.Common.UI.Toolbar;
    using Ixrarel.Windows.Settings;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    public class DefaultUserSettings : IUserSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [NonSerialized]
        private ISettingsStore persistStore;

        public ISettingsStore SettingsStore { get { return persistStore; } }

        /// <summary>
        /// This getter returns a new DefaultCorrectionAndPredictionSettings on every read. For
        /// example, after settings.CorrectionAndPredictionSettings.NumberOfSuggestions = 3, the
        /// next read returns another new object whose NumberOfSuggestions is 0 again.
        /// </summary>
        public ICorrectionAndPredictionSettings CorrectionAndPredictionSettings => new DefaultCorrectionAndPredictionSettings();

        [DefaultValue(200)]
        public int HoverDelayForVoice { get; set; }

        /// <summary>
        /// Like the getter above, each read builds a new DefaultSpeechsettings, so nothing set on a
        /// returned object is kept by this property.
        /// </summary>
        public ISpeechsettings SpeechSettings { get { return new DefaultSpeechsettings(); } }

        /// <summary>
        /// The default here is the literal string "Enumerable.Empty", stored as text like any other
        /// DefaultValue. The property itself starts as null.
        /// </summary>
        [DefaultValue("Enumerable.Empty")]
        public List<LanguageProfile> LanguageProfiles { get; set; }

        public string LastStartedAppVersion { get; set; }

        /// <summary>
        /// Culture defaults to the culture name "nb-NO" in language-region form.
        /// </summary>
        [DefaultValue("nb-NO")]
        public string Culture { get; set; }

        [DefaultValue(ToolbarSizes.Small)]
        public ToolbarSizes ToolbarSize { get; set; }

        [DefaultValue(false)]
        public bool LoggingOn { get; set; }

        //MainWindow
        public IWindowPositionSettings BaseWindowState { get; }

        //SettingsWindow
        public IWindowStateSettings SettingsWindowState { get; }

        //Brukertabben
        public int UserId { get; set; }

        /// <summary>
        /// From here to AutomaticStartup, no account field carries a DefaultValue. The strings
        /// start null, UserId starts at 0 and AutomaticStartup starts false.
        /// </summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        public string RealName { get; set; }

        public string MailAdress { get; set; }

        public string Misc { get; set; }

        public bool AutomaticStartup { get; set; }

        //Ordliste

        //Yre

        [DefaultValue(6)]
        public int MaxNumberProposalsWordCorrection { get; set; }

        [DefaultValue(2)]
        public int WordsSoekelengde { get; set; }

        [DefaultValue(true)]
        public bool LearnWord { get; set; }

        [DefaultValue(true)]
        public bool ShowtitleBar { get; set; }

        [DefaultValue(100)]
        public int VisibilityDictionary { get; set; }

        [DefaultValue(true)]
        public bool Visibletoolbar { get; set; }

        //Lytt
        [DefaultValue("feil.wav")]
        public string SoundForWordsWithSuggestions { get; set; }

        /// <summary>
        /// Both sound properties default to the same bare file name with no folder. The play flag
        /// for each is off by default.
        /// </summary>
        [DefaultValue(false)]
        public bool PlaySoundForWordsWithSuggestions { get; set; }

        [DefaultValue("feil.wav")]
        public string SoundForWordsWithoutSuggestions { get; set; }

        [DefaultValue(false)]
        public bool PlaySoundForWordsWithoutSuggestions { get; set; }

        #region Taleinstillinger
        [DefaultValue(true)]
        public bool VoiceActivated { get; set; }

        [DefaultValue(5)]
        public int SpeechSynthesisType { get; set; }

        [DefaultValue(0)]
        public int SpeechSynthesisIndex { get; set; }

        [DefaultValue(true)]
        public bool ReadWrongWrittenWord { get; set; }

        [DefaultValue(true)]
        public bool ReadProperWrittenWord { get; set; }

        [DefaultValue(false)]
        public bool ReadWordchanges { get; set; }

        [DefaultValue(false)]
        public bool ReadSentences { get; set; }
        [DefaultValue(false)]
        public bool ReadParagraphs { get; set; }

        [DefaultValue(true)]
        public bool LesUpVedHover { get; set; }

        [DefaultValue(false)]
        public bool ReadWords { get; set; }

        [DefaultValue("#FF000000")]
        public Color ForegroundcolorDictionary { get; set; }

        [DefaultValue("#FFFFFFFF")]
        public Color BackgroundcolorDictionary { get; set; }
        /// <summary>
        /// These Typeface defaults list only family, style, weight and stretch, unlike the
        /// TypefaceEx defaults, which also carry size, colour and decorations.
        /// </summary>
        [DefaultValue("Family=Sergoe UI;Style=Normal;Weight=Normal;Stretch=Normal")]
        public Typeface FontDictionary { get; set; }

        [DefaultValue("#FF000000")]
        public Color ForegroundColorReader { get; set; }

        [DefaultValue("#FFFFFFFF")]
        public Color BackgroundColorReader { get; set; }

        [DefaultValue("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal")]
        public Typeface FontReader { get; set; }

        [DefaultValue("#FFFF0000")]
        public Color ColorUnderWordsWithSuggestions { get; set; }

        [DefaultValue("#FF0000FF")]
        public Color ColorUnderWordsWithoutSuggestions { get; set; }
        #endregion


        //Snarveier
        public IHotKeysSettings HotKeysSettings { get { return new DefaultHotKeysSettings(); } }


        [DefaultValue(AppViewMode.Both)]
        public AppViewMode CurrentViewMode { get; set; }

        /// <summary>
        /// All three DoNotShow flags default to false, meaning nothing is suppressed until the flag
        /// is set.
        /// </summary>
        [DefaultValue(false)]
        public bool DoNotShowRegistrationReminderAgain { get; set; }

        [DefaultValue(false)]
        public bool DoNotShowVerificationReminderAgain { get; set; }

        [DefaultValue(false)]
        public bool DoNotShowExitConfirmationAgain { get; set; }

    }
}
