using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Speech.Synthesis;
using Ixrarel.Authorization.Client;
using Ixrarel.Voices.API;
using Ixrarel.Voices.Interfaces;
using Ixrarel.Voices.Utilities;

namespace Ixrarel.Voices
{
	public class SapiVoicesEnumerator : ISapiVoicesEnumerator
	{
		private readonly ISpeechSynthesizer speechSynthesizer;
		private readonly IClaimsManager claimsManager;

		internal SapiVoicesEnumerator(ISpeechSynthesizer speechSynthesizer, IClaimsManager claimsManager)
		{
			this.speechSynthesizer = speechSynthesizer;
			this.claimsManager = claimsManager;
		}

		public void Dispose()
		{
			speechSynthesizer.Dispose();
		}

		/// <summary>
		/// Enabled voices are mapped first, then filtered. Blacklisted names are always dropped. A
		/// listed Ixrarel voice is kept only if the claim "ixrarel.voice" matches its display
		/// name, for example "Nuance Anna".
		/// </summary>
		public IEnumerable<VoiceOnSystem> GetAvailableVoices()
		{
		    return speechSynthesizer
		      .GetInstalledVoices()
		      .Where(installedVoice => installedVoice.Enabled)
		      .Select(installedVoice => CreateVoiceOnSystem(installedVoice.VoiceInfo.Name, installedVoice.VoiceInfo.Description, installedVoice.VoiceInfo.Culture))
		      .ToList()
		      .Where(returnCandidate =>
		        // Exclude blacklistet voices
		        !returnCandidate.Name.IsBlacklistVoice() &&
		        // Ixrarel: Include only those with claims attached
		        (
		          !returnCandidate.Name.IsAIxrarelVoiceName() ||
		          claimsManager.HasClaim("ixrarel.voice", returnCandidate.DisplayName)
		          )
		      )
		      .ToList();
        }

        private VoiceOnSystem CreateVoiceOnSystem(string name, string displayName, CultureInfo culture)
        {
            // This voice is forced to en-GB whatever culture the engine reports.
            if (name == "Cepstral Millie")
                culture = new CultureInfo("en-GB");
            return new VoiceOnSystem(name, IxrarelVoiceNames.GetDisplayNameFor(name, displayName), culture);
        }
    }
}
