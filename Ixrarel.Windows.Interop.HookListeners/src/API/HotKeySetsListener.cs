using System.Windows.Forms;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    public class HotKeySetsListener : IHotKeySetsListener
    {
        private readonly IHooksService hooksService;
        private bool enabled;

        public HotKeySetsListener(IHooksService hooksService)
        {
            this.hooksService = hooksService;
            HotKeyCollection = new HotKeySetCollection();
        }

        public event KeyEventHandler KeyDown;

        public HotKeySetCollection HotKeyCollection { get; private set; }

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
                    hooksService.KeyEvent += OnKeyEvent;
                    hooksService.InstallKeyboardHook();
                }
                else
                {
                    hooksService.KeyEvent -= OnKeyEvent;
                }
            }
        }

        private void OnKeyEvent(object sender, KeyEventArgsExt e)
        {
            if (HotKeyCollection.ProcessKey(e))
            {
                e.Handled = true;
                return;
            }
            if (e.IsKeyDown)
                EventProcessor.Raise(KeyDown, this, e);
        }
    }
}
