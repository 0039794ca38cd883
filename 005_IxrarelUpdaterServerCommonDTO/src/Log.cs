/*
 * Holds one serializable log record: a 64-bit key, a timestamp with offset, a box identifier, an
 * IP and three version strings.
 */
using System;

namespace Ixrarel.Updater.Server.Common.DTO
{
    [Serializable]
    public class Log
    {
        public Int64 PKey { get; set; }
        public DateTimeOffset Date { get; set; }
        public String BoxID { get; set; }
        public String IP { get; set; }
        public Boolean RCFlag { get; set; }
        public String UpdaterVersion { get; set; }
        public String TextpilotVersion { get; set; }
        public String LingdysVersion { get; set; }
    }
}
