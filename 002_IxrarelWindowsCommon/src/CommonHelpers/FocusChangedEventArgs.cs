/*
 * Holds the new window handle, stored as an int, and three process ids describing a focus change.
 */
namespace Ixrarel.Windows.Common.CommonHelpers;

public class FocusChangedEventArgs
{
    public int HwndNew { get; set; }
    public int ProcessId { get; set; }

    public int OwnProcessId { get; set; }

    public int LastActiveProcessId { get; set; }
}
