/*
 * Root user settings: nested correction, speech and hotkey settings, language profiles, UI
 * culture, toolbar size, window states, logging, user identity, view mode and reminder flags.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.Settings
{
    public interface IUserSettings: Ixrarel.Windows.Settings.ISettings, INotifyPropertyChanged
    {
        /// <summary>
        /// The nested settings objects are get-only, so callers change their properties and cannot
        /// replace the objects themselves.
        /// </summary>
        ICorrectionAndPredictionSettings CorrectionAndPredictionSettings { get; }
        int HoverDelayForVoice { get; set; }
        ISpeechsettings SpeechSettings { get; }
        List<LanguageProfile> LanguageProfiles { get; set; }
        string LastStartedAppVersion { get; set; }
        string Culture { get; set; }
        ToolbarSizes ToolbarSize { get; set; }

        /// <summary>
        /// Enable application logging 
        /// </summary>
        bool LoggingOn { get; set; }

        IWindowPositionSettings BaseWindowState { get; }

        IWindowStateSettings SettingsWindowState { get; }

        int UserId { get; set; }
        string UserName { get; set; }
        IHotKeysSettings HotKeysSettings { get; }
        /// <summary>
        /// Typed with AppViewMode, where Both is an alias of ToolBarApp.
        /// </summary>
        AppViewMode CurrentViewMode { get; set; }
        bool DoNotShowRegistrationReminderAgain { get; set; }
        bool DoNotShowVerificationReminderAgain { get; set; }
        bool DoNotShowExitConfirmationAgain { get; set; }
    }
}
