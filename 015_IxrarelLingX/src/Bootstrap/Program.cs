/*
 * Starts the WPF application: arguments go first to the installer helper, which may end the run,
 * then versions are logged, pre-initialization runs and an App with explicit shutdown is built. If
 * another instance runs, another process of the same name is brought forward and this one exits;
 * otherwise initial setup with the splash screen must succeed before the main window is run.
 */
using System;
using System.Windows;
using Ixrarel.Windows.Common.CommonHelpers;
using System.Diagnostics;
using System.Reflection;
using Ixrarel.LingX;
using Ixrarel.WindowsAPI;
using Ixrarel.Windows.Logger;

namespace Bootstrap
{
	internal class Program
	{
		static readonly ILogger _logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(Program));

		[STAThread]
		public static void Main(string[] args)
		{
			if (new InstallerHelper().ProcessCommandLineOptions(args))
				return;

			_logger.Debug($"Starting application version: {Assembly.GetExecutingAssembly().GetName().Version}");
			_logger.Debug($"OS version: {SystemInfoHelper.GetOSVersionNameWithBits()}");
			_logger.Debug($"OS version: {SystemInfoHelper.GetOSVersion()}");

			//Set installation path and other initializations
			BaseApplication.PreInitialization(LingDysProductConfig.Instance);

			//in new instance
			var app = new App
			{
				ShutdownMode = ShutdownMode.OnExplicitShutdown
			};
			app.ProcessCommandLineArgs(args);

			//Switch to another instane, if full App is running
			//Do not show SlapshScreen until initializing. It creates confusion and wrong main window
			if (BaseApplication.IsAnotherInstanceRunning(app, LingDysProductConfig.Instance))
			{
				var processCurrent = Process.GetCurrentProcess();
				var processesRunning = Process.GetProcessesByName(processCurrent.ProcessName);
				foreach (var proces in processesRunning)
				{
					// Skips the current process; the first other match gets the focus and the loop
					// ends.
					if (proces.Id != processCurrent.Id)
					{
						NativeMethods.SetForegroundWindow(proces.MainWindowHandle);
						return;
					}
				}
				return;
			}
			// A false result ends the run before the main window opens.
			if (false == app.InitialInitialization(LingDysProductConfig.Instance, typeof(Ixrarel.LingX.Views.SplashScreen)))
				return;
			app.Initialize();

			app.InitializeComponent();
			app.Run(new MainWindow());
		}
	}
}
