// Stand-in for the XDMessaging library (not served): broadcasts string messages on named channels
// to listeners in other processes on this machine, through a folder per transport mode and channel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using XDMessaging.Entities;

namespace XDMessaging
{
    /// <summary>
    /// Each mode is its own transport: a listener hears only the broadcasters of its mode.
    /// </summary>
    public enum XDTransportMode
    {
        HighPerformanceUI,
        Compatibility
    }

    public class XDMessagingClient
    {
        public XDListeners Listeners { get; } = new XDListeners();

        public XDBroadcasters Broadcasters { get; } = new XDBroadcasters();

        internal static string ChannelFolder(XDTransportMode mode, string channel)
        {
            return Path.Combine(Path.GetTempPath(), "XDMessaging", mode.ToString(), channel);
        }
    }

    public class XDListeners
    {
        public IXDListener GetListenerForMode(XDTransportMode mode)
        {
            return new FolderListener(mode);
        }
    }

    public class XDBroadcasters
    {
        public IXDBroadcaster GetBroadcasterForMode(XDTransportMode mode)
        {
            return new FolderBroadcaster(mode);
        }
    }

    public interface IXDListener
    {
        event EventHandler<XDMessageEventArgs> MessageReceived;

        void RegisterChannel(string channelName);
    }

    public interface IXDBroadcaster
    {
        void SendToChannel(string channelName, string message);
    }

    public class XDMessageEventArgs : EventArgs
    {
        public XDMessageEventArgs(DataGram dataGram)
        {
            DataGram = dataGram;
        }

        public DataGram DataGram { get; }
    }

    internal class FolderBroadcaster : IXDBroadcaster
    {
        private static readonly TimeSpan MessageLifetime = TimeSpan.FromMinutes(1);
        private readonly XDTransportMode _mode;

        public FolderBroadcaster(XDTransportMode mode)
        {
            _mode = mode;
        }

        public void SendToChannel(string channelName, string message)
        {
            var folder = XDMessagingClient.ChannelFolder(_mode, channelName);
            Directory.CreateDirectory(folder);
            var name = DateTime.UtcNow.Ticks.ToString("D20") + "-" + Guid.NewGuid().ToString("N");
            var temp = Path.Combine(folder, name + ".tmp");
            File.WriteAllText(temp, message);
            // the move is atomic, so a listener never sees half a message
            File.Move(temp, Path.Combine(folder, name + ".msg"));

            foreach (var old in new DirectoryInfo(folder).GetFiles("*.msg").Where(f => DateTime.UtcNow - f.LastWriteTimeUtc > MessageLifetime))
            {
                try { old.Delete(); } catch (IOException) { }
            }
        }
    }

    internal class FolderListener : IXDListener
    {
        private readonly XDTransportMode _mode;
        private readonly Dictionary<string, HashSet<string>> _seen = new Dictionary<string, HashSet<string>>();
        private Timer _timer;

        public FolderListener(XDTransportMode mode)
        {
            _mode = mode;
        }

        public event EventHandler<XDMessageEventArgs> MessageReceived;

        public void RegisterChannel(string channelName)
        {
            var folder = XDMessagingClient.ChannelFolder(_mode, channelName);
            Directory.CreateDirectory(folder);
            lock (_seen)
            {
                // messages sent before registering are not delivered
                _seen[channelName] = new HashSet<string>(Directory.GetFiles(folder, "*.msg"));
            }
            if (_timer == null)
            {
                _timer = new Timer(Poll, null, 50, 50);
            }
        }

        private void Poll(object state)
        {
            if (!Monitor.TryEnter(_seen)) return;
            try
            {
                foreach (var channel in _seen.Keys.ToList())
                {
                    var seen = _seen[channel];
                    var files = Directory.GetFiles(XDMessagingClient.ChannelFolder(_mode, channel), "*.msg");
                    seen.IntersectWith(files);
                    foreach (var file in files.Where(f => !seen.Contains(f)).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        seen.Add(file);
                        string message;
                        try { message = File.ReadAllText(file); } catch (IOException) { continue; }
                        MessageReceived?.Invoke(this, new XDMessageEventArgs(new DataGram(channel, message)));
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                Monitor.Exit(_seen);
            }
        }
    }
}
