using System;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.WinAPI;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    public class AccessibilityHookListener : IAccessibilityHookListener
    {
        private readonly IHooksService hooksService;
        private bool enabled;

        public AccessibilityHookListener(IHooksService hooksService)
        {
            this.hooksService = hooksService;
        }

        public event EventHandler<AccessibleEventArgs> FocusChanged;

        public event EventHandler<AccessibleEventArgs> CaretMoved;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value == enabled)
                    return;
                enabled = value;
                if (value)
                {
                    hooksService.AccessibleEvent += OnAccessibleEvent;
                    hooksService.InstallAccessibilityHook();
                }
                else
                {
                    hooksService.AccessibleEvent -= OnAccessibleEvent;
                }
            }
        }

        private void OnAccessibleEvent(object sender, AccessibleEventArgs e)
        {
            if (e.EventType == HookNativeMethods.EVENT_OBJECT_FOCUS)
                EventProcessor.Raise(FocusChanged, this, e);
            else if (e.EventType == HookNativeMethods.EVENT_OBJECT_LOCATIONCHANGE && e.ObjectType == HookObjectType.OBJID_CARET)
                EventProcessor.Raise(CaretMoved, this, e);
        }
    }
}
