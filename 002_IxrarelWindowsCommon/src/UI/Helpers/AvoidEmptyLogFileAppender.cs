/*
 * Keeps log4net from creating an empty log file by ignoring the first open request, so the file is
 * opened by a later call.
 */
using log4net.Appender;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class AvoidEmptyLogFileAppender : FileAppender
    {
        private bool _isFirstTime = true;

        protected override void OpenFile(string fileName, bool append)
        {
            if (_isFirstTime)
            {
                _isFirstTime = false;
                return;
            }
            base.OpenFile(fileName, append);
        }
    }
}
