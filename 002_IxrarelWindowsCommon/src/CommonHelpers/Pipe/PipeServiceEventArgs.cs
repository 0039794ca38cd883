/*
 * Event data that carries the startup mode PipeServer read from the pipe.
 */
using System;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.CommonHelpers.Pipe
{
    [Obsolete("This is not used and probably should be removed")]
    public class PipeServiceEventArgs : EventArgs
    {
        public LingXStartupModes LingXStartupMode { get; set; }
    }
}
