using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Threading;
using SelroBex;

namespace Language
{
    class Program
    {
        // These must match the ones in RalveVexStartProgram & "Read in other programs"
        // See log names in EventViewer - Application and Services > SelroBex
        const string EVENT_LOG_SOURCE = "Language";
        const int EVENTID_UITHREADEXCEPTION = 1000;
        const int EVENTID_UNHANDLEDEXCEPTION = 1001;
        public const int EVENTID_APPLICATION = 1002;

        /// <summary>
        /// Writes possible exceptions to the Windows event log, but only if Talsatec Read
        /// has been installed; trivial with < 4.0 since it's always running as administrator
        /// </summary>
        public static void LogError(Exception e, int eventID, EventLogEntryType entryType)
        {
            // The event log is used only when installed; otherwise a single temp file is
            // overwritten on each call, so only the latest error remains.
            if (InstalledState.IsInstalled)
            {
                bool sourceExists = true;
                try
                {
                    // Needs admin rights (so the code must be running as an administrator)
                    // Must be called as admin once to register the source
                    if (!EventLog.SourceExists(EVENT_LOG_SOURCE))
                        sourceExists = false;
                }
                catch
                {
                    // A failed source lookup, often from lacking admin rights, disables event
                    // logging instead of throwing.
                    sourceExists = false;
                    if (Debugger.IsAttached)
                        MessageBox.Show("Trying to log an error in LogError, but no source exists." + Environment.NewLine + e.Message);
                }
                try
                {
                    if (sourceExists)
                    {
                        // Event IDs must be in the 0 to 65535 range that EventLog.WriteEntry
                        // accepts.
                        EventLog.WriteEntry(EVENT_LOG_SOURCE, e.Message, entryType, eventID); // 'wont show InnerException; EventID ok 1 - 65535
                    }
                }
                catch (Exception e2)
                {
                    // could cause a loop if exception is within this method itself...
                    if (Debugger.IsAttached)
                        MessageBox.Show("Failed to log Exception." + Environment.NewLine + e2.Message);
                }
            }
            else
            {
                // It's maybe worth logging *something*.
                string logFile = Path.GetTempPath() + @"\" + EVENT_LOG_SOURCE + ".LOG";
                // The StreamWriter overwrites the file, and an exception here goes to the caller.
                using (StreamWriter w = new StreamWriter(logFile))
                {
                    w.WriteLine(EVENT_LOG_SOURCE + Environment.NewLine + e.Message + Environment.NewLine + entryType.ToString() + Environment.NewLine + eventID.ToString());
                }
            }
        }
    }
}
