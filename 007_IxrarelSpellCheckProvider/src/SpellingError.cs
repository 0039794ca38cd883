/*
 * Holds one spelling error: the action to take, the start index and length in the checked text,
 * and replacement text that defaults to empty. The values are set only through Create.
 */
using Ixrarel.SpellCheckProvider.API;

namespace Ixrarel.SpellCheckProvider
{
    public class SpellingError : ISpellingError
    {
        public static ISpellingError Create(CorrectiveAction correctiveAction, int length, int startIndex, string replacement="")
        {
            return new SpellingError
                   {
                       CorrectiveAction = correctiveAction,
                       Length = length,
                       Replacement = replacement,
                       StartIndex = startIndex
                   };
        }

        public CorrectiveAction CorrectiveAction { get; private set; }
        public int Length { get; private set; }
        public string Replacement { get; private set; }
        public int StartIndex { get; private set; }
    }
}
