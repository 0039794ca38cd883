/*
 * Contract for finding voices: installed SAPI and phone voice lists, the active voice, phone voice
 * and suggestion voice. It also offers lookup by name, with a culture for SAPI voices, and
 * filtering either list by CultureInfo.
 */
using System.Collections.Generic;
using System.Globalization;
using Ixrarel.Voices.API;

namespace Ixrarel.Windows.Common.Voices
{
    public interface IAppVoiceService
    {
        IEnumerable<VoiceOnSystem> VoicesOnSystem { get; }
        IEnumerable<VoiceOnSystem> PhoneVoicesOnSystem { get; }
        ISapiVoice ActiveVoice { get; }
        IPhoneVoice ActivePhoneVoice { get; }
        ISapiVoice ActiveSuggestionVoice { get; }

        ISapiVoice GetVoice(string voiceName, System.Globalization.CultureInfo voiceCulture);
        IPhoneVoice GetPhoneVoice(string voiceName);

        IEnumerable<VoiceOnSystem> FilterVoicesByCulture(CultureInfo ci);
        IEnumerable<VoiceOnSystem> FilterPhoneVoicesByCulture(CultureInfo ci);
    }
}
