/*
 * Six speed steps that RateConverter turns into engine integers for each voice.
 */
namespace Ixrarel.Voices.API
{
    public enum Rate
    {
        ExtraSlow = 0,
        Slow = 1,
        Normal = 2,
        Fast = 3,
        ExtraFast = 4,
        SuperFast = 5
    }
}
