/*
 * Plays phone and letter sounds for one phone voice whose name was checked at construction. Each
 * call builds a fresh PhoneSoundPlayer from the two virtual factory methods, so a subclass can
 * swap the stream player or assembly provider without touching the speaking methods.
 */
using System;
using Ixrarel.PhoneVoices;
using Ixrarel.Voices.API;

namespace Ixrarel.Voices
{
    internal class PhoneVoice : IPhoneVoice
    {
        private readonly string name;

        internal PhoneVoice(string name)
        {
            // Fails fast on unknown names, so both Say methods can rely on a listed name.
            if (!PhoneVoiceResources.VoiceNames.Contains(name))
            {
                throw new ArgumentException($"The phone voice \"{name}\" was not found on the system.");
            }
            this.name = name;
        }
        
        public void SayPhone(string character)
        {
            var phoneSoundPlayer = new PhoneSoundPlayer(CreateKeySoundPlayer(), CreateAssemblyProvider());
            phoneSoundPlayer.PlayPhone(name, character);
        }

        public void SayLetterSound(string letter)
        {
            var phoneSoundPlayer = new PhoneSoundPlayer(CreateKeySoundPlayer(), CreateAssemblyProvider());
            phoneSoundPlayer.PlayLetterSound(name, letter);
        }

        protected virtual IStreamPlayer CreateKeySoundPlayer()
        {
            return new StreamPlayer();
        }

        protected virtual IAssemblyProvider CreateAssemblyProvider()
        {
            return new AssemblyProvider();
        }
    }
}
