/*
 * Event data carrying an integer progress value for progress-changed notifications.
 */
using System;

namespace Ixrarel.Windows.Common.Ocr
{
    public class ProgressChangedEventArgs : EventArgs
    {
        public int Progress { get; set; }
    }
}
