/*
 * This is the rolling-file version of the same idea: it ignores the first open request so that the
 * log file is only opened on a later call.
 */
using log4net.Appender;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class AvoidEmptyLogRollingFileAppender : RollingFileAppender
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
