/*
 * Progress-reporting contract: events for a known total, for each step and for completion, plus
 * Cancel.
 */
using System;

namespace Ixrarel.Windows.Common.Ocr
{
    public interface INotifyProgressChanged
    {
        event EventHandler<ProgressKnownEventArgs> OnProgressKnown;
        event EventHandler<ProgressChangedEventArgs> OnProgressChenged;
        event EventHandler OnProgressFinished;
        void Cancel();
    }
}
