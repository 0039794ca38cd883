using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using NETWORKLIST;
using Talsatec;
using Talsatec.Engine;
using RalveVex.Utility;
using RalveVex.Views.Windows;

namespace RalveVex
{
    /// <summary>
    /// The program's start: error handler, splash screen, engine, window monitor, toolbar and settings.
    /// </summary>
    public partial class App : Application
    {
        public enum ColorThemes
        {
            LightMode,
            DarkMode,
            HighContrastMode
        }

        public static IEngine Engine { get; private set; }
        public static MainWindow Toolbar { get; private set; }
        public static SettingsWindow SettingsWindow { get; private set; }
        public static SaveToAudioWindow SaveToAudioWindow { get; private set; }
        public static bool IsLoading { get; private set; } = true;
        public static bool IsClosing { get; internal set; }
        public static GlobalStateManager GlobalState { get { return GlobalStateManager.Instance; } }
        public static NetworkListManager NLM { get; } = new NetworkListManager();
        public static ColorThemes AppTheme { get; private set; }

        public static string RalveVexVersionString
        {
            get { return Talsatec.PathUtils.AssemblyInfo.FileVersion; }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            ErrorHandler.Initialize("RalveVex");
            ErrorHandler.DeleteLogIfTooBig();

            var splash = new Views.Windows.SplashScreen();
            splash.Show();

            UpdateAppTheme();
            // the engine lists the languages I18N lists (the native one, then those to show for it)
            Engine = new EngineStandIn(() => RalveVex.Resources.I18N.Languages.Select(l => l.LanguageCode));
            WindowMonitor.Init();

            Toolbar = new MainWindow();
            MainWindow = Toolbar;
            Toolbar.Show();
            SettingsWindow = new SettingsWindow();
            SaveToAudioWindow = new SaveToAudioWindow();

            splash.Close();
            IsLoading = false;
        }

        /// <summary>
        /// Follows the Windows colour theme: high contrast, dark apps or light.
        /// </summary>
        public void UpdateAppTheme()
        {
            if (SystemParameters.HighContrast)
                AppTheme = ColorThemes.HighContrastMode;
            else if (Equals(Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Themes\Personalize", "AppsUseLightTheme", 1), 0))
                AppTheme = ColorThemes.DarkMode;
            else
                AppTheme = ColorThemes.LightMode;

            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add((ResourceDictionary)Resources[AppTheme.ToString()]);
            if (Toolbar != null) Toolbar.UpdateToolbarSkin();
        }

        public static void Close()
        {
            IsClosing = true;
            WindowMonitor.Uninit();
            Current.Shutdown();
        }
    }
}
