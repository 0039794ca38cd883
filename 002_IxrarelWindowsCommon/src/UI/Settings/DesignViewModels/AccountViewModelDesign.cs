using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.SchoolServer;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings.DesignViewModels
{
    public class AccountViewModelDesign : ViewModelBase
    {
        public AccountViewModelDesign()
        {
        }

        public AppViewMode SelectedUserInterfaceMode
        {
            get { return Settings.CurrentViewMode; }
            set
            {
                // No PropertyChanged is raised here, so bindings don't see the new value until the
                // view re-reads it.
                Settings.CurrentViewMode = value;
            }
        }


        /// <summary>
        /// A new collection of wrapped AppViewMode values is built on every read.
        /// </summary>
        public ObservableCollection<EnumWrapper> AppViewModes => new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(AppViewMode)));

        public IUserSettings Settings { get; }

        public bool AdvancedLoggingOn
        {
            get { return Settings.LoggingOn; }
            set
            {
                Settings.LoggingOn = value;
                // The setting is stored first, then the same flag is pushed to the application
                // routine so the logging level changes at once.
                _applicationRoutine.SetLoggingLevelFromSettings(value);
            }
        }

        public ObservableCollection<CultureInfo> _cultures;

        public string VersionLabelText
        {
            get
            {
                // This reports the version of the process's entry assembly, not of this library.
                return Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public string UserName
        {
            get
            {
                // Both a missing user name and a logged-out state show the same not-connected
                // text.
                if (string.IsNullOrEmpty(SchoolServerManager.UserName) || !SchoolServerManager.LoggedIn)
                    return TranslationSource.Instance["AdministrationPanelUC_Not_Connected_Label"];
                return SchoolServerManager.UserName;
            }
        }

        public string ServerStatus
        {
            get
            {
                if (!SchoolServerManager.LoggedIn)
                    return TranslationSource.Instance["AdministrationPanelUC_Not_Connected_Label"];
                return TranslationSource.Instance["AdministrationPanelUC_Connected_Label"];
            }
        }

        private IAppSpellerService _appSpellerService;
        private IApplicationRoutine _applicationRoutine;

        /// <summary>
        /// Each of these version properties queries the system again on every read.
        /// </summary>
        public string WindowsVersion => SystemInfoHelper.GetOSVersionNameWithBits();

        public string MicrosoftOfficeVersion => SystemInfoHelper.GetMicrosoftOfficeReadableVersion();

        public string OpenOfficeVersion => SystemInfoHelper.GetOpenOfficeVersion();

        public string LibreOfficeVersion => SystemInfoHelper.GetLibreOfficeVersion();

        /// <summary>
        /// A fixed placeholder text.
        /// </summary>
        public string LingspellVersion { get; } = "LingspellVersion";

        /// <summary>
        /// Takes the first two characters in upper case, so "en-US" gives "(EN)". An id shorter
        /// than two characters makes Substring throw.
        /// </summary>
        private string GetCultureString(string cultureId)
        {
            return $"({cultureId.Substring(0,2).ToUpper()})";
        }
    }
}
