/*
 * Runs the application's startup sequence. Installer command-line options are handled first and
 * end the process when recognised. After that it logs the version and OS, pre-initializes shared
 * services with the product config, and stops if another instance is already running. It then runs
 * the splash-screen initialization and finally starts the WPF message loop with the main window.
 */
namespace Ixrarel.Textpilot
{
    using Ixrarel.Textpilot;
    using Ixrarel.Windows.Common;
    using Ixrarel.Windows.Common.CommonHelpers;
    using Ixrarel.Windows.Logger;
    using System;
    using System.Reflection;

    internal class Program
    {
        private static readonly ILogger Log = Logger.Current.Get(typeof(Program));

        /// <summary>
        /// WPF requires the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var installerHelper = new InstallerHelper();
            // When the arguments name an installer action, the process does that action and ends
            // without showing any UI.
            if (installerHelper.ProcessCommandLineOptions(args))
                return;

            Log.Debug("Starting application version: " + Assembly.GetExecutingAssembly().GetName().Version);
            Log.Debug("OS version: " + SystemInfoHelper.GetOSVersionNameWithBits());
            Log.Debug("OS version: " + SystemInfoHelper.GetOSVersion());

            // This must run before App is constructed, because the constructor and the instance
            // check below rely on it.
            BaseApplication.PreInitialization(TextpilotProductConfig.Instance);

            var app = new App();
            if (BaseApplication.IsAnotherInstanceRunning(app, TextpilotProductConfig.Instance))
                return;

            // A false result ends Main quietly, without logging the reason.
            if (!app.InitialInitialization(TextpilotProductConfig.Instance, typeof(Ixrarel.Textpilot.Views.SplashScreen)))
                return;

            app.Initialize();
            app.InitializeComponent();
            // Blocks until the application shuts down, which MainWindow.OnClosed triggers.
            app.Run(new Ixrarel.Textpilot.Views.MainWindow());
        }
    }
}
