/*
 * Options for speech while typing, each with a Description text; None is an alias of
 * DisableSpeech, which is fixed at 0.
 */
using System.ComponentModel;

namespace Ixrarel.Windows.Common.Settings
{
    public enum CharacterSpechType
    {
        [Description("SpeechTypingUC_NoneReadCheckBox")]
        DisableSpeech = 0,
        
        [Description("SpeechTypingUC_LetterSoundReadgCheckBox")]
        ReadLetterSounds,
        
        [Description("SpeechTypingUC_LetterNameReadgCheckBox")]
        ReadLetterNames,
        None = DisableSpeech
    }
}
