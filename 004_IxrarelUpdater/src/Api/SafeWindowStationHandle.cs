/*
 * Wraps a native window station handle so the runtime closes it through CloseWindowStation on
 * release; zero and minus one mark it invalid.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32.SafeHandles;

namespace Ixrarel.Updater.Api
{
    /// <summary>
    ///     A safe window station handle.
    /// </summary>
    public sealed class SafeWindowStationHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeWindowStationHandle() : base(true) { }

        protected override bool ReleaseHandle() => NativeMethods.CloseWindowStation(handle);
    }
}
