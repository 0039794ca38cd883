/*
 * Default user settings, combining attribute-declared defaults with nested default setting
 * objects. The nested correction/prediction, speech and hotkey properties build a new default
 * object on every read. Values changed on one returned object are therefore not seen through a
 * later read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Settings;

namespace Ixrarel.LingX.Settings
{
    public class DefaultUserSettings : IUserSettings
    {
        /// <summary>
        /// SettingsStore, BaseWindowState and SettingsWindowState have no setter and are never
        /// assigned, so they stay null.
        /// </summary>
        public ISettingsStore SettingsStore { get; }       
        
        public ICorrectionAndPredictionSettings CorrectionAndPredictionSettings => new DefaultCorrectionAndPredictionSettings();

        [DefaultValue(200)]
        public int HoverDelayForVoice { get; set; }
        
        public ISpeechsettings SpeechSettings => new DefaultSpeechsettings();

        /// <summary>
        /// This default is a plain string, not an expression.
        /// </summary>
        [DefaultValue("Enumerable.Empty")]
        public List<LanguageProfile> LanguageProfiles { get; set; }
        public string LastStartedAppVersion { get; set; }
        
        /// <summary>
        /// The default UI culture name is nb-NO.
        /// </summary>
        [DefaultValue("nb-NO")]
        public string Culture { get; set; }
        
        [DefaultValue(ToolbarSizes.Medium)]
        public ToolbarSizes ToolbarSize { get; set; }
        
        [DefaultValue(false)]
        public bool LoggingOn { get; set; }
        
        public IWindowPositionSettings BaseWindowState { get; }
        public IWindowStateSettings SettingsWindowState { get; }
        /// <summary>
        /// UserId and UserName have no declared default.
        /// </summary>
        public int UserId { get; set; }
        public string UserName { get; set; }
        public IHotKeysSettings HotKeysSettings => new DefaultHotKeysSettings();

        [DefaultValue(AppViewMode.Normal)]
        public AppViewMode CurrentViewMode { get; set; }
        [DefaultValue(false)]
        public bool DoNotShowRegistrationReminderAgain { get; set; }
        [DefaultValue(false)]
        public bool DoNotShowVerificationReminderAgain { get; set; }
        [DefaultValue(false)]
        public bool DoNotShowExitConfirmationAgain { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
