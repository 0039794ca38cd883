/*
 * Converts between DateTimeOffset values and whole seconds since the Unix epoch, the form
 * IxrarelClaim uses for expirations.
 */
using System;

namespace Ixrarel.Authorization.Common
{
    public static class UnixTime
    {
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetCurrentUnixTimestampSeconds()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }

        public static long ToUnixTime(DateTimeOffset dateTime)
        {
            // The cast truncates fractions, so 90.9 seconds past the epoch becomes 90.
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        public static DateTimeOffset FromUnixTime(long seconds)
        {
            // The result carries a zero UTC offset.
            return UnixEpoch.AddSeconds(seconds);
        }
    }
}
