/*
 * Event data that carries a single ReadingStatus value.
 */
using System;

namespace Ixrarel.Windows.Common.Reading
{
    public class ReadingEventArgs : EventArgs
    {
        public ReadingStatus Status { get; set; }
    }
}
