using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixrarel.Windows.Interop.HookListeners.API;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Xunit;

namespace Parts.Tests.HookListeners
{
    public class HotKeySetTests
    {
        /// <summary>
        /// Stands in for the Windows hooks: the test presses and releases keys itself.
        /// </summary>
        private class FakeHooks : IHooksService
        {
            public event EventHandler<KeyEventArgsExt> KeyEvent;
            public event EventHandler<MouseEventExtArgs> MouseEvent;
            public event EventHandler<AccessibleEventArgs> AccessibleEvent;
            public void InstallKeyboardHook() { }
            public void InstallMouseHook() { }
            public void InstallAccessibilityHook() { }

            public bool Key(Keys key, bool down)
            {
                var e = new KeyEventArgsExt(key, down, '\0', new byte[256]);
                KeyEvent?.Invoke(this, e);
                return e.Handled;
            }
        }

        private static (FakeHooks, HotKeySetsListener, List<Keys>) Listen(HotKeySet set)
        {
            var hooks = new FakeHooks();
            var listener = new HotKeySetsListener(hooks) { Enabled = true };
            var fired = new List<Keys>();
            set.OnHotKeysActivate += (s, e) => fired.Add(e.KeyCode);
            listener.HotKeyCollection.Add(set.Name, set);
            return (hooks, listener, fired);
        }

        [Fact]
        public void SetFiresOnceWhenAllItsKeysAreDownAndKeepsTheKey()
        {
            var set = new HotKeySet(new[] { Keys.LControlKey, Keys.D1 }, EventProcessingMode.Global) { Name = "PlayStop" };
            var (hooks, listener, fired) = Listen(set);
            var typed = new List<Keys>();
            listener.KeyDown += (s, e) => typed.Add(e.KeyCode);

            Assert.False(hooks.Key(Keys.D1, true));
            hooks.Key(Keys.D1, false);
            Assert.Empty(fired);

            hooks.Key(Keys.LControlKey, true);
            Assert.True(hooks.Key(Keys.D1, true));
            hooks.Key(Keys.D1, true); // auto-repeat
            Assert.Equal(new List<Keys> { Keys.D1 }, fired);
            Assert.Equal(new List<Keys> { Keys.D1, Keys.LControlKey }, typed);

            hooks.Key(Keys.D1, false);
            hooks.Key(Keys.D1, true);
            Assert.Equal(2, fired.Count);
        }

        [Fact]
        public void DisabledInactiveOrRemovedSetDoesNotFire()
        {
            var set = new HotKeySet(new[] { Keys.Escape }, EventProcessingMode.TelexAndHotKey) { Name = "Escape", Enabled = false };
            var (hooks, listener, fired) = Listen(set);
            Press(hooks, Keys.Escape);
            set.Enabled = true;
            set.IsActive = false;
            Press(hooks, Keys.Escape);
            Assert.Empty(fired);

            set.IsActive = true;
            Press(hooks, Keys.Escape);
            Assert.Single(fired);

            Assert.True(listener.HotKeyCollection.ContainsKey("Escape"));
            listener.HotKeyCollection.Remove("Escape");
            Assert.False(listener.HotKeyCollection.ContainsKey("Escape"));
            Press(hooks, Keys.Escape);
            Assert.Single(fired);
        }

        [Fact]
        public void GenericModifierFromSettingsTextMatchesEitherSide()
        {
            var set = (HotKeySet)System.ComponentModel.TypeDescriptor.GetConverter(typeof(HotKeySet)).ConvertFrom("Control+F9");
            set.Name = "Dictionary";
            var (hooks, _, fired) = Listen(set);
            hooks.Key(Keys.RControlKey, true);
            hooks.Key(Keys.F9, true);
            Assert.Single(fired);
        }

        [Fact]
        public void GlobalSetRunsOnTheEventProcessorAndTelexSetRunsInTheHook()
        {
            var global = new HotKeySet(new[] { Keys.LControlKey, Keys.D2 }, EventProcessingMode.Global) { Name = "Global" };
            var (hooks, listener, _) = Listen(global);
            var telex = new HotKeySet(new[] { Keys.Down }, EventProcessingMode.TelexAndHotKey) { Name = "Down" };
            listener.HotKeyCollection.Add(telex.Name, telex);
            object globalSender = null, telexSender = null;
            var ran = new System.Threading.ManualResetEventSlim();
            global.OnHotKeysActivate += (s, e) => { globalSender = s; ran.Set(); };
            telex.OnHotKeysActivate += (s, e) => telexSender = s;

            using (var processor = new EventProcessor())
            {
                processor.Start();
                hooks.Key(Keys.LControlKey, true);
                Assert.True(hooks.Key(Keys.D2, true));
                Assert.True(hooks.Key(Keys.Down, true));
                Assert.Same(telex, telexSender);
                Assert.True(ran.Wait(5000));
                Assert.Same(processor, globalSender);
            }
        }

        [Fact]
        public void DisplayStringPutsModifiersFirst()
        {
            Assert.Equal("Ctrl+1", new HotKeySet(new[] { Keys.D1, Keys.LControlKey }).HotkeyDisplayString);
            Assert.Equal("Alt+Shift+F2", new HotKeySet(new[] { Keys.F2, Keys.LShiftKey, Keys.Menu }).HotkeyDisplayString);
        }

        private static void Press(FakeHooks hooks, Keys key)
        {
            hooks.Key(key, true);
            hooks.Key(key, false);
        }
    }
}
