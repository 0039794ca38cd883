using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Talsatec.Scanning.Access2Text.CustomUI;

using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;
using System.Reflection;
using System.Threading;
using System.Security.Principal;

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections;



namespace Talsatec.Scanning.Access2Text
{
    /// <summary>
    /// Entry point: single-instance guard, crash-restart registration, global exception logging,
    /// then a hidden host form that runs the message loop.
    /// </summary>
    static internal class Program
    {
        private const string EVENT_LOG_SOURCE = "Access2Text";
        private const int EVENTID_UITHREADEXCEPTION = 1000;
        private const int EVENTID_UNHANDLEDEXCEPTION = 1001;
        public const int EVENTID_APPLICATION = 1002;

        internal const string CompanyName = "SelroBex";
        internal const string AppName = "Access2Text";

        internal static readonly string KeyPath = AppDomain.CurrentDomain.BaseDirectory + "omnipage20.lcxz";            // path of the key file (relative to directory of the executable)
        internal const string LicenseKey = "LICENSE_KEY_PLACEHOLDER";    // license key of the distributed solution

        private static Mutex mMutex;
        

        #region RestartManager

        /// <summary>
        /// Function that registers the program for restart.
        /// </summary>
        /// <param name="commandLineArgs"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern int RegisterApplicationRestart([MarshalAs(UnmanagedType.BStr)] string commandLineArgs, int flags);

        /// <summary>
        /// Function that unregisters the program for restart.
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern int UnregisterApplicationRestart();

        [Flags]
        public enum RestartRestrictions
        {
            None = 0,
            NotOnCrash = 0x1,
            NotOnHang = 0x2,
            NotOnPatch = 0x4,
            NotOnReboot = 0x8,
        }

        #endregion


        [STAThread]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.ControlAppDomain)]
        static void Main()
        {
            // mutex checking
            // this stops two instances of a2t running at the same time
            try
            {
                bool lNewlyCreated;
                // The named mutex is kept in a static field so it lives for the whole run; if the
                // name already exists another instance owns it and this one exits quietly.
                mMutex = new Mutex(false, "Access2Text-{57D213B2-67E9-4a91-BAD9-E5DE9D86766B}", out lNewlyCreated);
                if (!lNewlyCreated)
                {
                    LogError(new Exception("Access2Text is already running, not starting new instance."), EVENTID_APPLICATION, EventLogEntryType.Information);
                    return;
                }
            }
            catch (Exception err)
            {
                // If the check itself fails, startup goes on, so two instances are possible in
                // that case.
                LogError(new Exception("Failed to do mutex check on startup.", err), EVENTID_APPLICATION, EventLogEntryType.Error);
                // swallow: not a critical error
            }
            LogError(new Exception("Access2Text started."), EVENTID_APPLICATION, EventLogEntryType.Information);

            try
            {
                // Handlers are hooked before any form is made so startup errors are logged too.
                Application.ThreadException += new ThreadExceptionEventHandler(UIThreadException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // With CatchException, UI-thread exceptions go to UIThreadException rather than
                // ending the process.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

                try
                {
                    // Listen to ApplicationExit event to unregister the application for restart
                    Application.ApplicationExit += new System.EventHandler(Application_ApplicationExit);

                    // register for restart, no args
                    RegisterApplicationRestart("", 0);
                }

                catch (Exception setupException)
                {
                    // NB this is debug only
                    if (Debugger.IsAttached)
                        MessageBox.Show("Exception trying to set up Application Restart in Main()." + Environment.NewLine + setupException.Message);
                }
                
                
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                
                
                // Starts translation loading in the background as early as possible.
                I18N.Translations.Init();   // mostly just load translation dictionary


                // split main form operations off into a separate class as the form does not need to be visible       
                ScanningHostForm hostForm = new ScanningHostForm(CompanyName, AppName, KeyPath, LicenseKey);
                // The host form watches this per-user registry key for requests; CreateSubKey also
                // opens the key when it already exists.
                hostForm.StartListening(Registry.CurrentUser.CreateSubKey(@"Software\Talsatec\Access2Text\"));

                // Blocks until the host form closes; the closing log line only follows a normal
                // exit.
                Application.Run(hostForm);

                LogError(new Exception("Access2Text closed."), EVENTID_APPLICATION, EventLogEntryType.Information);
            }
            catch (Exception e)
            {
                new Exception("Exception in Main()",e);
                LogError(e, EVENTID_APPLICATION, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Appends a timestamped line of text to a log file on the desktop.
        /// </summary>
        /// <param name="text"></param>
        public static void LogText(string text)
        {
            try
            {
                using (StreamWriter s = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\a2t.log",true))  // extra parm: append=true
                {
                    s.WriteLine(DateTime.Now.ToString("HH:mm") + " " + text);
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles any unhandled exceptions in UI thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void UIThreadException(object sender, ThreadExceptionEventArgs e)
        {
            LogError(e.Exception, EVENTID_UITHREADEXCEPTION, EventLogEntryType.Error);
        }

        /// <summary>
        /// Not installed: the temp file only, since making or writing an event source can need
        /// admin rights. Installed: the event log when the source exists, otherwise the temp file.
        /// </summary>
        public static void LogError(Exception e, int eventID, EventLogEntryType entryType)
        {
            if (!SelroBex.InstalledState.IsInstalled)
            {
                // dont write to event log: could mean we dont have ability to write, and may
                // work at registration without requiring admin privilages
                // write exception to %TEMP% directory for debugging later if required
                WriteExceptionToTempFile(e, eventID, entryType);
            }
            else
            {
                bool wrote = false;
                try
                {
                    if (EventLog.SourceExists(EVENT_LOG_SOURCE)) // sometimes left-over installs with errors mean the log exists but not as source!
                    {
                        EventLog.WriteEntry(EVENT_LOG_SOURCE, Program.ToFullDisplayString(e), entryType, eventID);
                        wrote = true;
                    }
                }
                catch 
                {
                }

                if(!wrote)
                {
                    WriteExceptionToTempFile(e, eventID, entryType);
                }
            }
        }

        /// <summary>
        /// Writes the exception to the users temporary directory.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="eventID"></param>
        /// <param name="entryType"></param>
        private static void WriteExceptionToTempFile(Exception e, int eventID, EventLogEntryType entryType)
        {
            try
            {
                // Each call overwrites the file, so only the latest error is kept there.
                using (StreamWriter output = new StreamWriter(Path.GetTempPath() + "\\Access2Text.LOG"))
                {
                    output.WriteLine(ErrorDetails(e, eventID, entryType));
                }
            }
            catch { }
        }

        /// <summary>
        /// Safely converts exception to string content suitable event log writing etc.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="eventID"></param>
        /// <param name="entryType"></param>
        /// <returns></returns>
        private static string ErrorDetails(Exception e, int eventID, EventLogEntryType entryType)
        {
            try
            {
                return "EXCEPTION" + Environment.NewLine
                      + "\tLog source: " + EVENT_LOG_SOURCE + Environment.NewLine
                      + "\tEntry type: " + entryType.ToString() + Environment.NewLine
                      + "\tEvent ID:" + eventID.ToString() + Environment.NewLine
                      + "Exception:" + Environment.NewLine
                      + Program.ToFullDisplayString(e);
            }
            catch { return "Failed to resolve exception content."; }
        }

        /// <summary>
        /// Get all inner exceptions of exception in tree-walkable fashion.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private static IEnumerable<Exception> GetNestedExceptionList(this Exception exception)
        {
            Exception currentException = exception;

            // Yields the inner chain only, not the exception itself; an exception with no inner
            // one gives an empty sequence.
            do
            {
                currentException = currentException.InnerException;
                if (currentException != null)
                    yield return currentException;
            } while (currentException != null);
        }

        /// <summary>
        /// Convert excepion into all human-readable relavent inner information.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static string ToFullDisplayString(this Exception ex)
        {
            var builder = new StringBuilder();

            // format top level exception
            WriteExceptionDetail(builder, ex);
            builder.Append(Environment.NewLine);

            // for each nested exception
            foreach (Exception innerEx in ex.GetNestedExceptionList())
            {
                builder.AppendFormat("Inner Exception Start {0}", Environment.NewLine);
                WriteExceptionDetail(builder, innerEx);
                builder.AppendFormat("Inner Exception End {0}{0}", Environment.NewLine);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert single exception into human-readable string of relvant information.
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="ex"></param>
        private static void WriteExceptionDetail(StringBuilder builder, Exception ex)
        {
            // General
            builder.AppendFormat("Message: {0}", ex.Message, Environment.NewLine);

            // Generic
            builder.AppendFormat(" ", Environment.NewLine);
            builder.AppendFormat("Type: {0}{1}", ex.GetType(), Environment.NewLine);
            builder.AppendFormat("HelpLink: {0}{1}", ex.HelpLink, Environment.NewLine);
            builder.AppendFormat("Source: {0}{1}", ex.Source, Environment.NewLine);
            builder.AppendFormat("TargetSite: {0}{1}", ex.TargetSite, Environment.NewLine);

            // Data
            builder.AppendFormat("Data: {0}", Environment.NewLine);
            // Data entries are added with no separator between them, so several entries join on
            // one line.
            foreach (DictionaryEntry entry in ex.Data)
                builder.AppendFormat("\t{0} : {1}", entry.Key, entry.Value);

            // Stack Trace
            builder.AppendFormat("StackTrace: {0}{1}", ex.StackTrace, Environment.NewLine);
        }

        /// <summary>
        /// Big event of exception occurance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject can be a non-Exception object; the cast then throws and the
                // catch drops the entry.
                LogError((Exception)e.ExceptionObject, EVENTID_UNHANDLEDEXCEPTION, EventLogEntryType.Error);
            }
            catch{}
        }

        /// <summary>
        /// Pumps pending window messages up to 100 times so the UI can catch up during long work on
        /// the UI thread.
        /// </summary>
        public static void DoLotsOfEvents()
        {
            try
            {
                for (int i = 0; i < 100; i++)
                    Application.DoEvents();
            }
            catch { }
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            try
            {
                // no longer want to be restarted
                UnregisterApplicationRestart();
            }
            catch (Exception exc)
            {
                // NB this is debug only
                if (Debugger.IsAttached)
                    MessageBox.Show("Exception trying to unregister application for restart." + Environment.NewLine + exc.Message);
            }
        }

        /// <summary>
        /// returns the directory of the program.
        /// </summary>
        /// <returns></returns>
        public static string GetProgramDirectory()
        {
            // Returns an empty string, not null, when the location cannot be read.
            string path = "";
            try
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception exc)
            {
                // NB this is debug only
                if (Debugger.IsAttached)
                    MessageBox.Show("Error getting path in GetProgramDirectory()" + Environment.NewLine + exc.Message);
            }
            return path;
        }
    }
}
