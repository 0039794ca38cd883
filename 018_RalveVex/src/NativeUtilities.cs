using System;
using System.Runtime.InteropServices;

namespace RalveVex
{
    /// <summary>
    /// Index values for GetDeviceCaps. Most are even numbers, but the printer and desktop entries
    /// from 110 on run in steps of one.
    /// </summary>
    public enum DeviceCap : int
    {
        /// <summary>
        /// Device driver version
        /// </summary>
        DRIVERVERSION = 0,
        /// <summary>
        /// Device classification
        /// </summary>
        TECHNOLOGY = 2,
        /// <summary>
        /// Horizontal size in millimeters
        /// </summary>
        HORZSIZE = 4,
        /// <summary>
        /// Vertical size in millimeters
        /// </summary>
        VERTSIZE = 6,
        /// <summary>
        /// Horizontal width in pixels
        /// </summary>
        HORZRES = 8,
        /// <summary>
        /// Vertical height in pixels
        /// </summary>
        VERTRES = 10,
        /// <summary>
        /// Number of bits per pixel
        /// </summary>
        BITSPIXEL = 12,
        /// <summary>
        /// Number of planes
        /// </summary>
        PLANES = 14,
        /// <summary>
        /// Number of brushes the device has
        /// </summary>
        NUMBRUSHES = 16,
        /// <summary>
        /// Number of pens the device has
        /// </summary>
        NUMPENS = 18,
        /// <summary>
        /// Number of markers the device has
        /// </summary>
        NUMMARKERS = 20,
        /// <summary>
        /// Number of fonts the device has
        /// </summary>
        NUMFONTS = 22,
        /// <summary>
        /// Number of colors the device supports
        /// </summary>
        NUMCOLORS = 24,
        /// <summary>
        /// Size required for device descriptor
        /// </summary>
        PDEVICESIZE = 26,
        /// <summary>
        /// Curve capabilities
        /// </summary>
        CURVECAPS = 28,
        /// <summary>
        /// Line capabilities
        /// </summary>
        LINECAPS = 30,
        /// <summary>
        /// Polygonal capabilities
        /// </summary>
        POLYGONALCAPS = 32,
        /// <summary>
        /// Text capabilities
        /// </summary>
        TEXTCAPS = 34,
        /// <summary>
        /// Clipping capabilities
        /// </summary>
        CLIPCAPS = 36,
        /// <summary>
        /// Bitblt capabilities
        /// </summary>
        RASTERCAPS = 38,
        /// <summary>
        /// Length of the X leg
        /// </summary>
        ASPECTX = 40,
        /// <summary>
        /// Length of the Y leg
        /// </summary>
        ASPECTY = 42,
        /// <summary>
        /// Length of the hypotenuse
        /// </summary>
        ASPECTXY = 44,
        /// <summary>
        /// Shading and blending capabilities
        /// </summary>
        SHADEBLENDCAPS = 45,

        /// <summary>
        /// Logical pixels/inch in X
        /// </summary>
        LOGPIXELSX = 88,
        /// <summary>
        /// Logical pixels/inch in Y
        /// </summary>
        LOGPIXELSY = 90,

        /// <summary>
        /// Number of entries in physical palette
        /// </summary>
        SIZEPALETTE = 104,
        /// <summary>
        /// Number of reserved entries in palette
        /// </summary>
        NUMRESERVED = 106,
        /// <summary>
        /// Actual color resolution
        /// </summary>
        COLORRES = 108,

        // Printing related DeviceCaps. These replace the appropriate Escapes
        /// <summary>
        /// Physical Width in device units
        /// </summary>
        PHYSICALWIDTH = 110,
        /// <summary>
        /// Physical Height in device units
        /// </summary>
        PHYSICALHEIGHT = 111,
        /// <summary>
        /// Physical Printable Area x margin
        /// </summary>
        PHYSICALOFFSETX = 112,
        /// <summary>
        /// Physical Printable Area y margin
        /// </summary>
        PHYSICALOFFSETY = 113,
        /// <summary>
        /// Scaling factor x
        /// </summary>
        SCALINGFACTORX = 114,
        /// <summary>
        /// Scaling factor y
        /// </summary>
        SCALINGFACTORY = 115,

        /// <summary>
        /// Current vertical refresh rate of the display device (for displays only) in Hz
        /// </summary>
        VREFRESH = 116,
        /// <summary>
        /// Vertical height of entire desktop in pixels
        /// </summary>
        DESKTOPVERTRES = 117,
        /// <summary>
        /// Horizontal width of entire desktop in pixels
        /// </summary>
        DESKTOPHORZRES = 118,
        /// <summary>
        /// Preferred blt alignment
        /// </summary>
        BLTALIGNMENT = 119
    }

    public enum MonitorDpiType : uint
    {
        /// <summary>
        /// Per-monitor DPI kinds. Default has the same meaning as Effective.
        /// </summary>
        Effective = 0,
        // Only MDT_Effective_DPI is actually useful.
        Angular = 1,
        Raw = 2,
        Default = 0
    }

    /// <summary>
    /// Negative values are offsets for window data. The zero and positive values apply only to
    /// dialog windows, and on 64-bit they are correct only for DialogMsgResult.
    /// </summary>
    public enum WindowLong : int
    {
        /// <summary>
        /// Sets a new address for the window procedure.
        /// </summary>
        WndProc = (-4),

        /// <summary>
        /// Sets a new application instance handle.
        /// </summary>
        HInstance = (-6),

        /// <summary>
        /// Sets a new parent window.
        /// </summary>
       HwndParent = (-8),

        /// <summary>
        /// Sets a new identifier of the window.
        /// </summary>
        ID = (-12),

        /// <summary>
        /// Sets a new window style.
        /// </summary>
        Style = (-16),

        /// <summary>
        /// Sets a new extended window style.
        /// </summary>
        ExStyle = (-20),

        /// <summary>
        /// Sets the user data associated with the window.
        /// </summary>
        UserData = (-21),

        /// <summary>
        /// Sets the result of a message processed in the dialog box procedure.
        /// </summary>
        DialogMsgResult = 0,

        /// <summary>
        /// Sets the new address of the dialog box procedure.
        /// </summary>
        DialogProc = 4,

        /// <summary>
        /// Sets extra information that is private to the application, such as handles or pointers.
        /// </summary>
        DialogUser = 8
    }

    /// <summary>
    /// Several names share one bit: TabStop with MaximizeBox, and Group with MinimizeBox. So a
    /// value cannot be mapped back to a single name, and ToString may print either name.
    /// </summary>
    [Flags]
    public enum NativeWindowStyle : uint
    {
        Overlapped = 0x00000000,
        MaximizeBox = 0x00010000,
        TabStop = 0x00010000,
        Group = 0x00020000,
        SizeFrame = 0x00040000,
        SystemMenu = 0x00080000,
        HScroll = 0x00100000,
        VScroll = 0x00200000,
        DialogFrame = 0x00400000,
        Border = 0x00800000,
        /// <summary>
        /// Caption is two bits, not its own flag, so checking HasFlag(Caption) needs both Border
        /// and DialogFrame to be set.
        /// </summary>
        Caption = Border | DialogFrame,
        Maximize = 0x01000000,
        ClipChildren = 0x02000000,
        ClipSiblings = 0x04000000,
        Disabled = 0x08000000,
        Visible = 0x10000000,
        Minimize = 0x20000000,
        MinimizeBox = 0x00020000,
        Child = 0x40000000,
        /// <summary>
        /// This is the top bit, which is why the enum is based on uint. With int it would be
        /// negative.
        /// </summary>
        Popup = 0x80000000u,
        OverlappedWindow = Overlapped | Caption | SystemMenu | SizeFrame | MinimizeBox | MaximizeBox,
        PopupWindow = Popup | Border | SystemMenu,
    }

    [Flags]
    public enum NativeWindowStyleEx : uint
    {
        /// <summary>
        /// The zero-valued names are defaults, not flags. HasFlag for any of them is always true.
        /// </summary>
        Left = 0,
        LTRReading = 0,
        DialogModalFrame = 0x00000001,
        RightScrollBar = 0x00000000,
        NoParentNotify = 0x00000004,
        TopMost = 0x00000008,
        AcceptFiles = 0x00000010,
        Transparent = 0x00000020,
        MDIChild = 0x00000040,
        ToolWindow = 0x00000080,
        WindowEdge = 0x00000100,
        ClientEdge = 0x00000200,
        ContextHelp = 0x00000400,
        Right = 0x00001000,
        RTLReading = 0x00002000,
        LeftScrollBar = 0x00004000,
        ControlParent = 0x00010000,
        StaticEdge = 0x00020000,
        AppWindow = 0x00040000,
        Layered = 0x00080000,
        NoInheritLayout = 0x00100000,
        LayoutRTL = 0x00400000,
        Composited = 0x02000000,
        NoActivate = 0x08000000,
        /// <summary>
        /// These combinations must stay after the single flags they are built from.
        /// </summary>
        OverlappedWindow = WindowEdge | ClientEdge,
        PaletteWindow = WindowEdge | ToolWindow | TopMost,
    }

    /// <summary>
    /// Represents edges of the screen where it is possible to anchor an <see cref="AppBarForm"/>.
    /// </summary>
    public enum AppBarEdge : uint
    {
        /// <summary>
        /// The left edge of the screen.
        /// </summary>
        Left = 0,

        /// <summary>
        /// The top edge of the screen.
        /// </summary>
        Top = 1,

        /// <summary>
        /// The right edge of the screen.
        /// </summary>
        Right = 2,

        /// <summary>
        /// The bottom edge of the screen.
        /// </summary>
        Bottom = 3,

        /// <summary>
        /// The <see cref="AppBarForm"/> is not anchored.
        /// </summary>
        None = 4
    }

    /// <summary>
    /// A MSI Error
    /// </summary>
    public enum MsiError : long
    {
        /// <summary>
        /// The function completed successfully
        /// </summary>
        Success = 0,

        /// <summary>
        /// The product code is not valid
        /// </summary>
        UnknownProduct = 1605,

        /// <summary>
        /// The feature identifier is not registered
        /// </summary>
        UnknownFeature = 1606,

        /// <summary>
        /// The component identifier is not registered
        /// </summary>
        UnknownComponent = 1607,

        /// <summary>
        /// The property name is not registered
        /// </summary>
        UnknownProperty = 1608,

        /// <summary>
        /// The configuration data for the product is corrupt
        /// </summary>
        BadConfiguration = 1610,

        /// <summary>
        /// The installation source for the product is not available
        /// </summary>
        InstallSourceAbsent = 1612,

        /// <summary>
        /// The product is uninstalled
        /// </summary>
        ProductUninstalled = 1614
    }

    /// <summary>
    /// Event IDs for SetWinEventHook. Min and Max take in the whole range, and the Start/End pairs
    /// mark reserved blocks, not events.
    /// </summary>
    public enum WinEvent : uint
    {
        Min = 0x00000001,
        /// <summary>
        /// Used as the upper bound to receive every event.
        /// </summary>
        Max = 0x7FFFFFFF,

        // System Events        

        // The default HWND for announcements is the focus, so server must be able to supply it
        /// <summary>
        /// A sound was played. This sound can be from a sound card or can be generated by software. An example is when menu users navigate to the edge of 
        /// the menu system where no submenu exists, the menu system plays a warning sound.
        /// </summary>
        SystemSound = 0x0001,
        /// <summary>
        /// A warning or error alert was raised. System-modal dialog boxes are examples of what generate this event. Notify this event for any message 
        /// box that the user might want to be alerted about.
        /// </summary>
        SystemAlert = 0x0002,
        /// <summary>
        /// The foreground window has changed. The system sends this event even if the foreground window has changed to another window in the same thread. 
        /// Server applications never send this event for child windows.
        /// </summary>
        SystemForeground = 0x0003,
        /// <summary>
        /// A menu from the menu bar has been activated, either by clicking or by moving the selection into a menu.
        /// </summary>
        SystemMenuStart = 0x0004,
        /// <summary>
        /// Sent when a menu from the menu bar has been deactivated, either by clicking or necessarily dismissing a menu. For example, the user pressed the ESC key to exit everything, opened a menu 
        /// item's dialog box, or selected a menu command that opens a modal dialog box.
        /// </summary>
        SystemMenuEnd = 0x0005,
        /// <summary>
        /// Sent when a pop-up menu is displayed.
        /// Note: This is different than how MSAA for Windows 95 and Windows NT 4.0 handled popups. In those cases, 
        /// pop-ups were clients of the menu system's MenuPopup. These platforms still support this behavior.
        /// </summary>
        SystemMenuPopupStart = 0x0006,
        /// <summary>
        /// Sent when a pop-up menu is removed.
        /// </summary>
        SystemMenuPopupEnd = 0x0007,
        /// <summary>
        /// The mouse capture changed.
        /// </summary>
        SystemCaptureStart = 0x0008,
        /// <summary>
        /// The window that captured the mouse released it.
        /// </summary>
        SystemCaptureEnd = 0x0009,
        /// <summary>
        /// A window entered move or size mode.
        /// </summary>
        SystemMoveSizeStart = 0x000A,
        /// <summary>
        /// A window completed move or size mode by releasing the mouse capture or by returning to normal state after the user pressed the ESC key.
        /// </summary>
        SystemMoveSizeEnd = 0x000B,
        /// <summary>
        /// An application has entered context-sensitive Help mode.
        /// </summary>
        SystemContextHelpStart = 0x000C,
        /// <summary>
        /// An application has completed context-sensitive Help mode.
        /// </summary>
        SystemContextHelpEnd = 0x000D,
        /// <summary>
        /// The user is about to drag an object.
        /// </summary>
        SystemDragDropStart = 0x000E,
        /// <summary>
        /// The user has finished dragging an object.
        /// </summary>
        SystemDragDropEnd = 0x000F,
        /// <summary>
        /// A dialog box or message box is displayed.
        /// </summary>
        SystemDialogStart = 0x0010,
        /// <summary>
        /// A dialog box or message box is dismissed.
        /// </summary>
        SystemDialogEnd = 0x0011,
        /// <summary>
        /// The user is scrolling something using a scroll bar. If a window has scroll bars, they are child controls and not part of the window itself. When scrolling, the system sends events for 
        /// the child so you must setup descendant accessibility for windows.
        /// <para>If the user hold down the mouse once the page down region is hightlighted for example, then an event will be genreated every 1/18 of a second
        /// which indicates that the thumb is being moved.
        /// </para>
        /// </summary>
        SystemScrollingStart = 0x0012,
        /// <summary>
        /// Scrolling has discontinued.
        /// </summary>
        SystemScrollingEnd = 0x0013,

        /// <summary>
        /// The user pressed ALT+TAB, which activated the switch window.
        /// </summary>
        SystemSwitchStart = 0x0014,
        /// <summary>
        /// The user has released ALT+TAB.
        /// </summary>
        SystemSwitchEnd = 0x0015,

        /// <summary>
        /// A window object is about to be minimized
        /// </summary>
        SystemMinimizeStart = 0x0016,

        /// <summary>
        /// A window object is about to be restored
        /// </summary>
        SystemMinimizeEnd = 0x0017,

        /// <summary>
        /// A desktop switch has occurred
        /// </summary>
        SystemDesktopSwitch = 0x0020,

        // Reserved Range
        SystemEnd = 0x00FF,

        /// <summary>
        /// Used for returning information about the items that Windows creates, automatically positions, and uses when positioning and sizing minimized, maximized, and normal windows on the desktop.
        /// For example, this event is used when a Minimized window animation completes and the system finds an arrangement position for the minimized window.
        /// </summary>
        SystemArrangementPreview = 0x8016,

        // OEM Defined
        OEMDefinedStart = 0x0101,
        /// <summary>
        /// Events reserved for OEM use fall between OEMDefinedStart and this value.
        /// </summary>
        OEMDefinedEnd = 0x01FF,

        // UI Automation (uses range 0x4e00 to 0x4eff of the Event Constants table for the UI Automation core API. UI Automation event identifiers also have corresponding
        // property change identifiers that are in the same order).
        // Interface Identifier Constants to MSAA Event Constants
        UIAEventIDStart = 0x4e00,
        UIAEventIDEnd = 0x4eff,

        /// <summary>
        /// UIA property-change events occupy this block.
        /// </summary>
        UIAPropIDStart = 0x7530,
        UIAPropIDEnd = 0x75ff,

        // Console (input)
        ConsoleCaret = 0x4001,
        /// <summary>
        /// Console events run one after another from ConsoleCaret up, and ConsoleEnd closes the
        /// block.
        /// </summary>
        ConsoleUpdateRegion = 0x4002,
        ConsoleUpdateSimple = 0x4003,
        ConsoleUpdateScroll = 0x4004,
        ConsoleLayout = 0x4005,
        ConsoleStartApplication = 0x4006,
        ConsoleEndApplication = 0x4007,
        ConsoleEnd = 0x40FF,

        // Object events
        // The hwnd, idObject, idChild parameters for the WinEventProc, or the iReturn member of the structure referenced by pvParam for SystemParametersInfo(), describe the object
        // that is the source of the event. The idObject parameter is one of the OBJID_* constants.

        //OBJID_CURSOR Object is a mouse pointer.
        //OBJID_CARET Object is a caret.
        //OBJID_ALERT Object is an alert generated by an application.
        //OBJID_SOUND Object is a sound associated with a system event.
        //OBJID_QUERYCLASSNAMEIDX Values for idObject from 0x40C1 through 0x40EF are provided for requesting additional object class IDs. This range is enough to specify up to 32 subclasses for each window class.

        // The idChild parameter indicates whether the event was generated by an object or by an element within the object.

        // If idChild is CHILDID_SELF, the event was generated by the object itself.
        ObjectCreate = 0x8000,
        ObjectDestroy = 0x8001,
        ObjectShow = 0x8002,
        ObjectHide = 0x8003,
        ObjectReorder = 0x8004,
        ObjectFocus = 0x8005,
        ObjectSelection = 0x8006,
        ObjectSelectionAdd = 0x8007,
        ObjectSelectionRemove = 0x8008,
        ObjectSelectionWithin = 0x8009,
        ObjectStateChange = 0x800A,
        ObjectLocationChange = 0x800B,
        ObjectNameChange = 0x800C,
        ObjectDescriptionChange = 0x800D,
        ObjectValueChange = 0x800E,
        ObjectParentChange = 0x800F,
        ObjectHelpChange = 0x8010,
        ObjectDefactionChange = 0x8011,
        ObjectAcceleratorChange = 0x8012,
        ObjectInvoked = 0x8013,
        ObjectTextSelectionChanged = 0x8014,
        ObjectContentScrolled = 0x8015,

        // Reserved Range
        ObjectEnd = 0x80FF,
        /// <summary>
        /// This reserved block holds accessibility interoperability events.
        /// </summary>
        AIAStart = 0xA000,
        AIAEnd = 0xAFFF
    }

    /// <summary>
    /// The layout must match WINEVENTPROC. The native side does not keep the delegate alive, so a
    /// caller has to hold a reference to the instance for as long as the hook stays installed.
    /// </summary>
    public delegate void WinEventDelegate(
        IntPtr hWinEventHook,
        WinEvent eventType,
        IntPtr hWnd,
        int idObject,
        int idChild,
        uint dwEventThread,
        uint dwmsEventTime
    );

    [Flags]
    public enum WinEventFlags : uint
    {
        /// <summary>
        /// Out-of-context is the zero value and InContext is a separate bit, so
        /// HasFlag(OutOfContext) is always true. The Skip flags can be combined with either mode.
        /// </summary>
        OutOfContext = 0x0000,
        SkipOwnThread = 0x0001,
        SkipOwnProcess = 0x0002,
        InContext = 0x0004
    }
}
