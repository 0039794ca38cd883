using System;
using System.Threading;
using System.Windows.Forms;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    /// <summary>
    /// The steps each typed key goes through: the key queue, then the word being typed.
    /// </summary>
    public class TypingTests
    {
        [Fact]
        public void KeysAfterAFailingHandlerAreStillProcessed()
        {
            var processed = new ManualResetEventSlim();
            using (var queue = new ConcurrentQueueProcessor())
            {
                queue.Add(new EventData(new Action<int, EventArgs>((waiting, e) => throw new InvalidOperationException()), EventArgs.Empty));
                queue.Add(new EventData(new Action<int, EventArgs>((waiting, e) => processed.Set()), EventArgs.Empty));
                Assert.True(processed.Wait(5000));
            }
        }

        [Fact]
        public void ALetterTypedAfterAWordExtendsIt()
        {
            Assert.Equal("hel", Utilities.DetectCurrentWord("he", 'l', (int)Keys.L, out bool isDeleteMode));
            Assert.False(isDeleteMode);
        }
    }
}
