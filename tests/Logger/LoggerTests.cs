using System.Linq;
using Ixrarel.Windows.Logger;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Parts.Tests.Logger
{
    public class LoggerTests
    {
        [Fact]
        public void LoggerWritesThroughLog4NetAtItsLevel()
        {
            var appender = new MemoryAppender();
            var hierarchy = (Hierarchy)LogManager.GetRepository(typeof(LoggerTests).Assembly);
            hierarchy.Root.AddAppender(appender);
            hierarchy.Root.Level = Level.All;
            hierarchy.Configured = true;
            try
            {
                var log = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(LoggerTests));
                log.Warn("careful");
                log.ErrorFormat("failed {0}", 42);

                var events = appender.GetEvents();
                Assert.Contains(events, e => e.Level == Level.Warn && e.RenderedMessage == "careful");
                Assert.Contains(events, e => e.Level == Level.Error && e.RenderedMessage == "failed 42");
                Assert.Equal(typeof(LoggerTests).FullName, events.First().LoggerName);
            }
            finally
            {
                hierarchy.Root.RemoveAppender(appender);
            }
        }
    }
}
