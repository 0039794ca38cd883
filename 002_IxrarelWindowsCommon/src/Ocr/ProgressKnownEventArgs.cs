/*
 * Event data carrying the total step count, such as the number of pages.
 */
using System;

namespace Ixrarel.Windows.Common.Ocr
{
    public class ProgressKnownEventArgs : EventArgs
    {
        public int Maximum { get; set; }
    }
}
