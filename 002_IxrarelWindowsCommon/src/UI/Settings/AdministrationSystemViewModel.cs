/*
 * View model for the administration panel. The view mode and advanced logging switch write
 * straight through to the user settings. The read-only status strings cover the application
 * version, school-server connection, Windows and office suite versions, and speller wordlist
 * versions. These getters compute their value on every read, and no change notifications are
 * raised from this class. A bound view therefore shows whatever was true when it last read them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Ixrarel.SpellCheckProvider;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.SchoolServer;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class AdministrationSystemViewModel : ViewModelBase
    {
        public AppViewMode SelectedUserInterfaceMode
        {
            get => Settings.CurrentViewMode;
            set => Settings.CurrentViewMode = value;
        }

        /// <summary>
        /// A new collection of wrapped AppViewMode values is built on each read.
        /// </summary>
        public ObservableCollection<EnumWrapper> AppViewModes =>
            new(EnumWrapper.GetItems(
                typeof(AppViewMode)));        
        
        public ObservableCollection<CultureInfo> _cultures;

        /// <summary>
        /// True while the view mode lists are being filled; selection changes meanwhile are not
        /// the user's.
        /// </summary>
        public bool IsInitViewModes;

        public IUserSettings Settings { get; }
        IAppSpellerService _appSpellerService;
        IApplicationRoutine _applicationRoutine;

        /// <summary>
        /// Saving the flag also applies the logging level at once through the application routine.
        /// </summary>
        public bool AdvancedLoggingOn
        {
            get => Settings.LoggingOn;
            set
            {
                Settings.LoggingOn = value;
                _applicationRoutine.SetLoggingLevelFromSettings(value);
            }
        }

        public string VersionLabelText =>
            Assembly.GetEntryAssembly().GetName().Version.ToString();

        public string UserName
        {
            get
            {
                // A name is shown only while logged in. Otherwise, or when the name is empty, the
                // translated not-connected text is returned.
                if (string.IsNullOrEmpty(SchoolServerManager.UserName) || !SchoolServerManager.LoggedIn)
                {
                    return TranslationSource.Instance["AdministrationPanelUC_Not_Connected_Label"];
                }

                return SchoolServerManager.UserName;
            }
        }

        public string ServerStatus
        {
            get
            {
                // Connection state depends only on LoggedIn, not on the user name.
                if (!SchoolServerManager.LoggedIn)
                {
                    return TranslationSource.Instance["AdministrationPanelUC_Not_Connected_Label"];
                }

                return TranslationSource.Instance["AdministrationPanelUC_Connected_Label"];
            }
        }

        public string WindowsVersion =>
            SystemInfoHelper.GetOSVersionNameWithBits();

        public string MicrosoftOfficeVersion =>
            SystemInfoHelper.GetMicrosoftOfficeReadableVersion();

        public string OpenOfficeVersion =>
            SystemInfoHelper.GetOpenOfficeVersion();

        public string LibreOfficeVersion =>
            SystemInfoHelper.GetLibreOfficeVersion();

        public string LingspellVersion
        {
            get
            {
                var cultures = _appSpellerService.SupportedConfigurations
                    .Select(c => c.CultureId)
                    .Distinct();

                var builder = new StringBuilder();
                builder.Append(typeof(SpellCheckProviderImpl).Assembly.GetName().Version);
                foreach (var culture in cultures)
                {
                    var provider = _appSpellerService.GetSpellCheckProvider(new CultureInfo(culture));
                    builder.Append(
                        $" / {provider.MajorMainWordlistVersion}.{provider.MinorMainWordlistVersion}{GetCultureString(culture)}");
                }

                return builder.ToString();
            }
        }

        public AdministrationSystemViewModel(IUserSettings settings,
            IAppSpellerService appSpellerService,
            IApplicationRoutine applicationRoutine)
        {
            Settings = settings;
            _appSpellerService = appSpellerService;
            _applicationRoutine = applicationRoutine;
        }

        /// <summary>
        /// Takes the first two characters in upper case, so "nb-NO" becomes "(NB)". The id is
        /// expected to have at least two characters.
        /// </summary>
        string GetCultureString(string cultureId) => "(" + cultureId.Substring(0, 2).ToUpper() + ")";
    }
}
