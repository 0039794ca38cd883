using System;
using log4net;

namespace Ixrarel.Windows.Logger
{
    /// <summary>
    /// Hands each call to the wrapped log4net ILog.
    /// </summary>
    public class Log4NetLogger : ILogger
    {
        private readonly ILog log;

        public Log4NetLogger(ILog log)
        {
            this.log = log;
        }

        public void Debug(object message) => log.Debug(message);
        public void Debug(object message, Exception exception) => log.Debug(message, exception);
        public void DebugFormat(string format, params object[] args) => log.DebugFormat(format, args);
        public void Info(object message) => log.Info(message);
        public void Info(object message, Exception exception) => log.Info(message, exception);
        public void InfoFormat(string format, params object[] args) => log.InfoFormat(format, args);
        public void Warn(object message) => log.Warn(message);
        public void Warn(object message, Exception exception) => log.Warn(message, exception);
        public void Error(object message) => log.Error(message);
        public void Error(object message, Exception exception) => log.Error(message, exception);
        public void ErrorFormat(string format, params object[] args) => log.ErrorFormat(format, args);
        public void Fatal(object message) => log.Fatal(message);
        public void Fatal(object message, Exception exception) => log.Fatal(message, exception);
    }
}
