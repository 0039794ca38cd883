/*
 * Disposable contract for listing installed speech voices as VoiceOnSystem entries.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.Voices.API
{
	public interface ISapiVoicesEnumerator : IDisposable
	{
		IEnumerable<VoiceOnSystem> GetAvailableVoices();
	}
}
