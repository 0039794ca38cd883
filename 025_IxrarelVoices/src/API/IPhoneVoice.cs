/*
 * Contract for speaking one phone or letter sound with a phone voice.
 */
namespace Ixrarel.Voices.API
{
    public interface IPhoneVoice
    {
        void SayPhone(string character);
        void SayLetterSound(string letter);
    }
}
