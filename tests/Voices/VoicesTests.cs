using System;
using Ixrarel.PhoneVoices;
using Ixrarel.Voices;
using Ixrarel.Voices.API;
using Xunit;

namespace Parts.Tests.Voices
{
    // The SAPI voices (SapiVoice, SpVoiceProxy, SapiVoicesEnumerator) use System.Speech types,
    // which Mono does not have, so only the phone voices are tested here.
    public class VoicesTests
    {
        [Fact]
        public void PhoneVoicesComeFromTheirEmbeddedSounds()
        {
            var voice = Assert.Single(PhoneVoicesEnumeratorFactory.Create().GetAvailableVoices());
            Assert.Equal("Placeholder", voice.Name);
            Assert.Equal("nb-NO", voice.CultureInfo.Name);
            Assert.Throws<ArgumentException>(() => VoiceFactory.CreatePhoneVoice("Nobody"));

            var incomplete = new PhoneVoiceResourceCollection();
            incomplete.AddSoundFileReference("Half", "0", "Half.0.wav");
            var errors = PhoneVoicesIntegrityChecker.Check(incomplete);
            Assert.Contains("The voice \"Half\" is missing the sound \"a_bokst\".", errors);
            Assert.DoesNotContain(errors, e => e.Contains("\"0\""));
        }
    }
}
