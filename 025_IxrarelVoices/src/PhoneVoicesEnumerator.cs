/*
 * Reports every phone voice name as a Norwegian Bokmål (nb-NO) voice whose display name equals its
 * name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixrarel.PhoneVoices;
using Ixrarel.Voices.API;

namespace Ixrarel.Voices
{
    public class PhoneVoicesEnumerator : IPhoneVoicesEnumerator
    {
        internal PhoneVoicesEnumerator()
        {
        }

        public IEnumerable<VoiceOnSystem> GetAvailableVoices()
        {
            // This is a deferred query, so each enumeration rereads the name list and builds new
            // objects.
            return PhoneVoiceResources.VoiceNames.Select(voiceName => new VoiceOnSystem(voiceName, voiceName, new CultureInfo("nb-NO")));
        }
    }
}
