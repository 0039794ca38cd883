using System;

namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// An accessibility event: which window and which object in it.
    /// </summary>
    public class AccessibleEventArgs : EventArgs
    {
        public IntPtr Hwnd { get; private set; }

        public HookObjectType ObjectType { get; private set; }

        public int ChildId { get; private set; }

        /// <summary>
        /// The WinEvent constant (EVENT_OBJECT_FOCUS, EVENT_OBJECT_LOCATIONCHANGE, ...).
        /// </summary>
        public uint EventType { get; private set; }

        public static AccessibleEventArgs FromData(IntPtr hwnd, HookObjectType objectType, int childId)
        {
            return FromData(0, hwnd, objectType, childId);
        }

        public static AccessibleEventArgs FromData(uint eventType, IntPtr hwnd, HookObjectType objectType, int childId)
        {
            return new AccessibleEventArgs { EventType = eventType, Hwnd = hwnd, ObjectType = objectType, ChildId = childId };
        }
    }
}
