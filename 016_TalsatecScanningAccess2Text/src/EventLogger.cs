/*
 * Keeps one lazily created logger that writes timestamped lines to access2text.log in the temp
 * folder. Init must run before WriteEvent writes anything. Dispose closes the file and clears the
 * instance, so the next Instance call builds a new logger that needs Init again. Every failure is
 * swallowed.
 */
using System;

using System.IO;

using Microsoft.Win32;

namespace Talsatec.Scanning.Access2Text
{
    public class EventLogger : IDisposable
    {
        private StreamWriter mOutputStream;
        private bool mInitialised = false;
        private static EventLogger mInstance;

        public static EventLogger Instance
        {
            get
            {
                try
                {
                    if (mInstance == null)
                        mInstance = new EventLogger();
                    return mInstance;
                }
                catch { return null; }
            }
        }

        private EventLogger()
        {
        }

        public void Init()
        {
            if (mInitialised) return;
            mInitialised = true;

            try
            {
                // The StreamWriter is opened without append, so each run overwrites the previous
                // log.
                mOutputStream = new StreamWriter(Path.GetTempPath() + "\\access2text.log");
            }
            catch { }
        }
        
        public void WriteEvent(string eventMessage)
        {
            try
            {
                if (!mInitialised) return;

                // The lock serialises writers from different threads. Flushing makes each line
                // reach disk at once.
                lock (mOutputStream)
                {
                    // Each line is local time to hundredths of a second with UTC offset, in
                    // brackets, then a tab, then the message.
                    mOutputStream.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.ff zzz]") + "\t" + eventMessage);
                    mOutputStream.Flush();
                }
            }
            catch { }
        }
        
        public void Dispose()
        {
            try
            {
                if (mInitialised)
                {
                    mOutputStream.Close();
                    mOutputStream.Dispose();
                    mInitialised = false;
                    mInstance = null;
                }
            }
            catch { }
        }
    }
}
