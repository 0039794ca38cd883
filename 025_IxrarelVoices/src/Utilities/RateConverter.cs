/*
 * Translates the Rate steps into integers for the engine's Rate property. It uses a per-voice
 * table when the current voice has one and the default table otherwise. SapiVoice calls it through
 * the ConvertToSapiRate extension each time its Rate is set.
 */
using System.Collections.Generic;
using Ixrarel.Voices.API;
using Ixrarel.Voices.Interfaces;

namespace Ixrarel.Voices.Utilities
{
    internal static class RateConverter
    {
        /// <summary>
        /// Only "Inger HTS (bokmål)" has its own table, which tops out lower: ExtraFast 3 and
        /// SuperFast 4 instead of 5 and 8. Every other name, "Inger HTS (nynorsk)" included, falls
        /// back to DefaultRates.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<Rate, int>> VoiceRates = new Dictionary
                                                                                           <string, Dictionary<Rate, int>>
                                                                                           {
                                                                                               {
                                                                                                   "Inger HTS (bokmål)", new Dictionary<Rate, int>
                                                                                                                             {
                                                                                                                                 {Rate.ExtraSlow, -6},
                                                                                                                                 {Rate.Slow, -3},
                                                                                                                                 {Rate.Normal, 0},
                                                                                                                                 {Rate.Fast, 2},
                                                                                                                                 {Rate.ExtraFast, 3},
                                                                                                                                 {Rate.SuperFast, 4}
                                                                                                                             }
                                                                                                   }
                                                                                           };

        /// <summary>
        /// Used for every voice without an entry. The steps run from -6 up to 8, with Normal at 0,
        /// the engine's default speed.
        /// </summary>
        private static readonly Dictionary<Rate, int> DefaultRates = new Dictionary<Rate, int>
                                                                         {
                                                                             {Rate.ExtraSlow, -6},
                                                                             {Rate.Slow, -3},
                                                                             {Rate.Normal, 0},
                                                                             {Rate.Fast, 2},
                                                                             {Rate.ExtraFast, 5},
                                                                             {Rate.SuperFast, 8}
                                                                         };

        public static int ConvertToSapiRate(this ISpeechSynthesizer speechSynthesizer, Rate rate)
        {
            // With no current voice, the result is 0. Otherwise Fast, for example, gives 2 on any
            // voice, and a Rate value outside the six defined ones, such as (Rate)6, throws
            // KeyNotFoundException.
            return speechSynthesizer.Voice == null ? 0 : GetRatesFor(speechSynthesizer.Voice.Name)[rate];
        }

        private static Dictionary<Rate, int> GetRatesFor(string voiceName)
        {
            // Voice names are matched exactly against the dictionary keys.
            if (!VoiceRates.ContainsKey(voiceName))
                return DefaultRates;
            return VoiceRates[voiceName];
        }
    }
}
