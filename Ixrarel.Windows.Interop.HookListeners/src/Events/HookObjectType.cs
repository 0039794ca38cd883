namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// Object ids of accessibility (WinEvent) events.
    /// </summary>
    public enum HookObjectType
    {
        OBJID_WINDOW = 0,
        OBJID_CARET = -8
    }
}
