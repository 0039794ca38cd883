/*
 * Contract for listing the available phone voices as VoiceOnSystem entries.
 */
using System.Collections.Generic;

namespace Ixrarel.Voices.API
{
    public interface IPhoneVoicesEnumerator
    {
        IEnumerable<VoiceOnSystem> GetAvailableVoices();
    }
}
