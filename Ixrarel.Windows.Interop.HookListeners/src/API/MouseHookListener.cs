using System;
using Ixrarel.Windows.Interop.HookListeners.Events;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    public class MouseHookListener : IMouseHookListener
    {
        private readonly IHooksService hooksService;
        private bool enabled;

        public MouseHookListener(IHooksService hooksService)
        {
            this.hooksService = hooksService;
        }

        public event EventHandler<MouseEventExtArgs> MouseDown;

        public event EventHandler<MouseEventExtArgs> MouseUp;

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
                    hooksService.MouseEvent += OnMouseEvent;
                    hooksService.InstallMouseHook();
                }
                else
                {
                    hooksService.MouseEvent -= OnMouseEvent;
                }
            }
        }

        private void OnMouseEvent(object sender, MouseEventExtArgs e)
        {
            EventProcessor.Raise(e.IsMouseButtonDown ? MouseDown : MouseUp, this, e);
        }
    }
}
