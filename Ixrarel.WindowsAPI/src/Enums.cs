using System;

namespace Ixrarel.WindowsAPI
{
    public enum GetWindowLongOption
    {
        GWL_EXSTYLE = -20
    }

    [Flags]
    public enum WindowsExtendedStyle
    {
        WS_EX_NOACTIVATE = 0x08000000
    }

    public enum MonitorOptions : uint
    {
        MONITOR_DEFAULTTONEAREST = 0x00000002
    }

    public enum MONITOR_DPI_TYPE
    {
        MDT_EFFECTIVE_DPI = 0
    }

    public enum VirtualKeys
    {
        VK_BACK = 0x08
    }

    [Flags]
    public enum ProcessAccessFlags : uint
    {
        VMOperation = 0x00000008,
        VMRead = 0x00000010,
        VMWrite = 0x00000020,
        QueryInformation = 0x00000400
    }

    [Flags]
    public enum AllocationType : uint
    {
        Commit = 0x1000
    }

    [Flags]
    public enum MemoryProtection : uint
    {
        ExecuteReadWrite = 0x40
    }

    [Flags]
    public enum FreeType : uint
    {
        Release = 0x8000
    }
}
