/*
 * Gives out log4net-backed loggers and caches one wrapper for each log4net ILog, so repeated
 * requests for the same logger reuse it. Each Get overload gets an ILog from log4net's LogManager
 * and passes it to the shared cache lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using log4net;

namespace Ixrarel.Windows.Logger
{
    public class Log4NetProvider : ILoggerProvider
    {
        private IDictionary<ILog, ILogger> Items { get; set; }

        public Log4NetProvider()
        {
            Items = new ConcurrentDictionary<ILog, ILogger>();
        }
        /// <summary>
        /// TryGetValue leaves value null when the key is missing, so a new wrapper is built and
        /// stored.
        /// </summary>
        private ILogger GetLogger(ILog log)
        {
            ILogger value;
            Items.TryGetValue(log, out value);
            if (value == null)
            {
                value = new Log4NetLogger(log);
                Items[log] = value;
            }
            return value;
        }

        public ILogger Get(Type type)
        {
            ILog log = global::log4net.LogManager.GetLogger(type);
            return GetLogger(log);
        }
        public ILogger Get(string type)
        {

            ILog log = global::log4net.LogManager.GetLogger(type);
            return GetLogger(log);
        }
        public ILogger Get<T>()
        {
            ILog log = global::log4net.LogManager.GetLogger(typeof(T));
            return GetLogger(log);
        }

        public void Configure()
        {
            // Loads log4net settings from the application's XML configuration.
            global::log4net.Config.XmlConfigurator.Configure();
        }
    }
}
