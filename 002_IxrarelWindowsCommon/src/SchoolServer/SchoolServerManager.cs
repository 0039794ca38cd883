using System;
using System.IO;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.SchoolServer
{
    /// <summary>
    /// School network mode. The installer writes network.ini (server address on the first line,
    /// access on the second) into the common application data folder; with it the user logs into
    /// the school server, whose GUID activates the licence.
    /// </summary>
    public static class SchoolServerManager
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(SchoolServerManager));

        public static bool NetworkIniFileExists { get; private set; }

        public static string ServerAddress { get; private set; }

        public static string Access { get; private set; }

        /// <summary>
        /// A computer many pupils share: access "public" in network.ini.
        /// </summary>
        public static bool IsPublicComputer => string.Equals(Access, "public", StringComparison.OrdinalIgnoreCase);

        public static bool LoggedIn { get; private set; }

        public static string UserName { get; private set; }

        public static string GetNetworkIniFilePath(IIxrarelProductConfig config)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), config.CommonDataFolder, "network.ini");
        }

        public static void Initialize(IIxrarelProductConfig config)
        {
            LoggedIn = false;
            UserName = null;
            string filePath = GetNetworkIniFilePath(config);
            NetworkIniFileExists = File.Exists(filePath);
            ServerAddress = null;
            Access = null;
            if (!NetworkIniFileExists)
            {
                return;
            }

            try
            {
                string[] lines = File.ReadAllLines(filePath);
                ServerAddress = lines.Length > 0 ? lines[0].Trim() : null;
                Access = lines.Length > 1 ? lines[1].Trim() : null;
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to read " + filePath, ex);
            }
        }

        /// <summary>
        /// On a public computer the previous user's settings are removed before the app loads them.
        /// </summary>
        public static void CleanUserDataOnPublicComputer(IIxrarelProductConfig config)
        {
            if (!NetworkIniFileExists || !IsPublicComputer)
            {
                return;
            }

            string settingsFile = Ixrarel.Windows.Settings.SettingsHelper.GetAppDataPath(config.SettingsPath, config.UserSettingsFileName);
            try
            {
                if (File.Exists(settingsFile))
                {
                    File.Delete(settingsFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to remove user settings on a public computer", ex);
            }
        }

        /// <summary>
        /// In school network mode asks for the school login while the splash window is hidden.
        /// </summary>
        public static void TryLogIntoSchoolServer(IIxrarelProductConfig config, Type splashScreenWindowType)
        {
            if (!NetworkIniFileExists)
            {
                return;
            }

            SplashScreenHelper.Instance.ShowWindow(false);
            var form = new SchoolServerLoginForm(config);
            form.ShowDialog();
            SplashScreenHelper.Instance.ShowWindow(true);
        }

        /// <summary>
        /// Logs in on the school server and activates the licence with the GUID it gives.
        /// </summary>
        public static bool LogIn(IIxrarelProductConfig config, string userName, string password)
        {
            try
            {
                var helper = new SchoolServerHelper();
                Token token = helper.LogInAndGetToken(config, userName, password);
                if (string.IsNullOrEmpty(token?.access_token))
                {
                    return false;
                }

                string guid = helper.GetGuidForToken(token);
                if (string.IsNullOrEmpty(guid) || new LicenseManager(config).ActivateByGuid(guid) != LicenseActivationResult.Success)
                {
                    return false;
                }

                LoggedIn = true;
                UserName = userName;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("School server login failed", ex);
                return false;
            }
        }
    }
}
