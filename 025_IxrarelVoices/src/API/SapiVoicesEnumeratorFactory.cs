/*
 * Builds a voice enumerator that reads voices through a new SpVoiceProxy and filters Ixrarel
 * voices by claims from the given manager.
 */
using Ixrarel.Authorization.Client;
using Ixrarel.Voices.Interfaces;

namespace Ixrarel.Voices.API
{
	public static class SapiVoicesEnumeratorFactory
	{
		public static ISapiVoicesEnumerator Create(IClaimsManager claimsManager, bool useSpeechLib = true)
		{ 
		   return new SapiVoicesEnumerator(new SpVoiceProxy(), claimsManager);	
			
		}
	}
}
