// Stand-in for the XDMessaging library (not served): one message as a listener receives it.
namespace XDMessaging.Entities
{
    public class DataGram
    {
        public DataGram(string channel, string message)
        {
            Channel = channel;
            Message = message;
        }

        public string Channel { get; }

        public string Message { get; }
    }
}
