/*
 * Holds the process-wide logger provider. On first read it creates and configures a log4net
 * provider, unless a provider was set before that.
 */
using System;

namespace Ixrarel.Windows.Logger
{

    public static class Logger
    {
        private static volatile ILoggerProvider _Current;
        private static volatile object _SyncObject = new Object();

        public static ILoggerProvider Current
        {
            get
            {
                if (_Current != null) return _Current;

                lock (_SyncObject)
                {
                    // Checked again inside the lock so that concurrent first readers create only
                    // one default provider.
                    if (_Current != null) return _Current;
                    //Set Default Provider
                    _Current = new Log4NetProvider();
                    _Current.Configure();
                    return _Current;
                }
            }
        }

        public static void SetProvider(ILoggerProvider loggerProvider)
        {
            // Configure is not called on the given provider, and passing null makes the next read
            // build the default provider again.
            _Current = loggerProvider;
        }
    }
}
