/*
 * Holds one whitespace-free chunk of text with its start index and exposes the span from its first
 * to its last letter or digit. Word, Position and Length recompute that span from the buffer on
 * every access. For "(hello)," at position 10, the first letter is at 1 and the last at 5, so Word
 * is "hello", Position is 11 and Length is 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixrarel.SpellCheckProvider
{
    public class WordInText
    {
        private readonly StringBuilder word;
        private readonly int position;

        public WordInText(int position)
        {
            word = new StringBuilder();
            this.position = position;
        }

        public void Append(char value)
        {
            this.word.Append(value);
        }

        public String Word
        {
            get
            {
                // A chunk with no letter or digit, such as "--", gives an empty Word, its raw
                // position and Length 0, so First is never called on an empty match.
                if(!WordIsSpellcheckcable())
                {
                    return "";
                }

                return GetLetterOrDigitSubstring();
            }
        }

        public int Position { 
            get {
                if (!WordIsSpellcheckcable())
                {
                    return position;
                }

                return position + FindFirstCharacterPosition();
            }
        }

        public int Length { get {  return Word.Length; } }

        private String GetLetterOrDigitSubstring()
        {
            var firstCharacterPosition = FindFirstCharacterPosition();
            var lastCharacterPosition = FindLastCharacterPosition();
            // Only the ends are trimmed, so inner punctuation stays and "don't" is kept whole.
            var substring = word.ToString().Substring(firstCharacterPosition, lastCharacterPosition - firstCharacterPosition + 1);
            return substring;
        }

        private bool WordIsSpellcheckcable()
        {
            return WordCharacters.Any(CharacterIsSpellcheckable);
        }

        private int FindFirstCharacterPosition()
        {
            return GetWordCharactersIndices().First(p => p != -1);
        }

        private int FindLastCharacterPosition()
        {
            return GetWordCharactersIndices().Last(p => p != -1);
        }

        private IEnumerable<int> GetWordCharactersIndices()
        {
            // Characters that are not letters or digits are marked -1, so the kept indices still
            // match offsets in the buffer.
            return WordCharacters.Select((element, pos) => CharacterIsSpellcheckable(element) ? pos : -1);
        }

        private IEnumerable<char> WordCharacters
        {
            get { return word.ToString().ToList(); }
        }

        private bool CharacterIsSpellcheckable(char character)
        {
            return Char.IsLetterOrDigit(character);
        }
    }
}
