/*
 * Routes exceptions and informational messages into an append-only UTF-16 text log in the temp
 * folder, and forwards exception text to the GA4 analytics helper. Initialize records the source
 * name that names the log file and subscribes to the WPF dispatcher and AppDomain
 * unhandled-exception events. Both handlers and the public LogError funnel into one private
 * LogError, which formats the full inner-exception chain through ToFullDisplayString. File writes
 * and analytics posts are each wrapped in try/catch, and the two event handlers also swallow
 * anything LogError throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Windows;

namespace RalveVex
{
    /// <summary>
    /// Global Exception Catcher for the RalveVex Process
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
    public static class ErrorHandler
    {
        /// <summary>
        /// Source name to differentiate between multiple apps logging to the same event log.
        /// </summary>
        public static string EventLogSource { get; private set; } = "";

        private const bool _AlwaysWriteToLogFile = true;

        /// <summary>
        /// Log File path should be constant and recreated on each run.
        /// </summary>
        private static string LogFilePath
        {
            // The cached path is rebuilt whenever the file is missing, so a log deleted by
            // DeleteLogIfTooBig or by hand gets the same name again. It depends on EventLogSource,
            // so it only names the intended file after Initialize has run.
            get
            {
                if (_logFilePath == null || File.Exists(_logFilePath) == false)
                {
                    _logFilePath = System.IO.Path.GetTempPath() + @"\" + EventLogSource + ".log";
                }

                return _logFilePath;
            }
        }
        private static string _logFilePath = null;

        /// <summary>
        /// Removes the log once it exceeds 100 * 100 = 10,000 bytes; for example, a 12,000-byte log
        /// is deleted, and LogToFile starts a new file on the next write. Any I/O error here is
        /// ignored.
        /// </summary>
        public static void DeleteLogIfTooBig()
        {
            try
            {
                if (File.Exists(LogFilePath))
                {
                    var FileInfo = new FileInfo(LogFilePath);
                    if (FileInfo.Length > 100 * 100)
                    {
                        File.Delete(LogFilePath);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Call this in Program.Main() to start monitoring for unhandled exceptions.
        /// </summary>
        /// <param name="source">[Required] - A Uniq ID unique to the process</param>
        public static void Initialize(string source)
        {
            // A blank source is rejected because it becomes the log file's name.
            if (String.IsNullOrWhiteSpace(source))
                throw new ApplicationException("You must declare a non-null source!");

            EventLogSource = source;
            // Application.Current must already exist, so this has to run inside a started WPF
            // application. Calling Initialize twice would subscribe each handler twice and log
            // every such exception twice.
            Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }


        static void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                LogError(e.Exception, ExceptionID.UI, EventLogEntryType.Error);
            }
            catch (Exception ex) { }

            // Marking the exception handled stops WPF from treating it as fatal, so the UI keeps
            // running after the error is logged.
            e.Handled = true;
        }

        /// <summary>
        /// AppDomain-level exceptions cannot be marked handled, so this only records the exception,
        /// tagged Unhandled. If ExceptionObject is not an Exception, the cast fails and that
        /// failure is swallowed too.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                LogError((Exception)e.ExceptionObject, ExceptionID.Unhandled, EventLogEntryType.Error);
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Prefixes a sortable local timestamp (format "s") and an [INF] tag. File errors are
        /// swallowed inside LogToFile.
        /// </summary>
        public static void LogInfo(string message)
        {
            LogToFile($"{DateTime.Now:s}: [INF] " + message);
        }

        public static void LogError(Exception e)
        {
            LogError(e, ExceptionID.Application, System.Diagnostics.EventLogEntryType.Error);
        }

        private static void LogToFile(string Text)
        {
            try
            {
                // The file is opened in append mode with UTF-16 encoding and closed after each
                // line, so no handle is held between writes.
                using (var sw = new StreamWriter(LogFilePath, true, Encoding.Unicode))
                {
                    sw.WriteLine(Text);
                }
            }
            catch (Exception ex) { }

        }


        private static void LogError(Exception e, ExceptionID eventID, System.Diagnostics.EventLogEntryType entryType)
        {
            LogToFile($"{DateTime.Now:s}: {e.ToFullDisplayString(0)}");

            try
            {
                // The flag handed to PostException is true only for exceptions from the AppDomain
                // handler; UI and Application errors pass false.
                var clear = (eventID == ExceptionID.Unhandled ? true : false);
                Talsatec.GA4Helper.GoogleAnalytics4.GA4.PostException(e.ToFullDisplayString(0), clear);
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Builds the report recursively: first the exception's own details at the given indent,
        /// then each exception yielded by GetNestedExceptionList, formatted at tabs + 1 between
        /// start and end markers.
        /// </summary>
        private static string ToFullDisplayString(this Exception ex,
  int tabs)
        {
            var sb = new StringBuilder();

            WriteExceptionDetail(ref sb, ex, tabs);

            sb.Append(Environment.NewLine);
            foreach (Exception nestedEx in GetNestedExceptionList(ex))
            {
                sb.AppendFormat("Inner Exception Start {0}", Environment.NewLine);
                sb.Append(ToFullDisplayString(nestedEx, tabs + 1));
                sb.AppendFormat("Inner Exception End {0}{0}", Environment.NewLine);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Lazily walks the InnerException chain, yielding each inner exception in order but not
        /// the starting one. An exception without an inner exception yields nothing.
        /// </summary>
        private static IEnumerable<Exception> GetNestedExceptionList(
         this Exception exception)
        {
            var innerException = exception;

            do
            {
                innerException = innerException.InnerException;

                if (innerException != null)
                    yield return innerException;
            }
            while (innerException != null);
        }
        private static void WriteExceptionDetail(ref StringBuilder builder, Exception ex, int tabs)
        {
            var tabSpacing = "";

            // Indentation is one tab per nesting level; for example, tabs = 2 prefixes each field
            // with two tabs.
            if (tabs > 0)
                tabSpacing = new string('\t', tabs);

            builder.AppendFormat(tabSpacing + "Message: {0}", ex.Message, Environment.NewLine);
            builder.AppendFormat(" ", Environment.NewLine);
            builder.AppendFormat(tabSpacing + "Type: {0}{1}", ex.GetType(), Environment.NewLine);
            builder.AppendFormat(tabSpacing + "HelpLink: {0}{1}",ex.HelpLink, Environment.NewLine);
            builder.AppendFormat(tabSpacing + "Source: {0}{1}", ex.Source, Environment.NewLine);
            builder.AppendFormat(tabSpacing + "TargetSite: {0}{1}", ex.TargetSite, Environment.NewLine);
            builder.AppendFormat(tabSpacing + "Data: {0}", Environment.NewLine);
            // Each entry of the exception's Data dictionary is written as key : value, indented
            // one tab further.
            foreach (System.Collections.DictionaryEntry d in ex.Data)
                builder.AppendFormat(tabSpacing + "\t{0} : {1}", d.Key, d.Value);
            builder.AppendFormat(tabSpacing + "StackTrace: {0}{1}", ex.StackTrace, Environment.NewLine);
        }
    }

    /// <summary>
    /// Categorises where an exception was caught: UI for the dispatcher handler, Unhandled for the
    /// AppDomain handler, and Application for explicit LogError calls.
    /// </summary>
    public enum ExceptionID
    {
        UI = 1000,
        Unhandled = 1001,
        Application = 1002
    }
}
