/*
 * Splits text into words at whitespace and records each word's start index. The current word is
 * carried from character to character, and a new word is created and added to the result at the
 * first non-whitespace character after a gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrarel.SpellCheckProvider
{
    public class SentenceSplitter
    {
        /// <summary>
        /// For "Hi, you" it yields "Hi," at 0 and "you" at 4. Punctuation stays in the buffer for
        /// WordInText to trim, and empty input gives an empty list.
        /// </summary>
        public static List<WordInText> SplitSentence(String sentence)
        {
            var resultList = new List<WordInText>();
            var currentPosition = 0;
            WordInText currentWord = null;

            foreach (var character in sentence)
            {
                if (Char.IsWhiteSpace(character))
                {
                    currentWord = null;
                }
                else
                {
                    currentWord = ProcessCharacter(character, currentWord, currentPosition, resultList);
                }


                currentPosition++;
            }

            return resultList;
        }

        private static WordInText ProcessCharacter(char character, WordInText currentWord, int currentPosition, List<WordInText> resultList)
        {
            currentWord = CreateCurrentWordIfNeeded(currentWord, currentPosition, resultList);
            currentWord.Append(character);
            return currentWord;
        }

        private static WordInText CreateCurrentWordIfNeeded(WordInText currentWord, int currentPosition, List<WordInText> resultList)
        {
            if (currentWord != null)
            {
                return currentWord;
            }

            // The new word is added before its first character is appended, so the returned
            // reference is the list element itself.
            resultList.Add(new WordInText(currentPosition));
            return resultList.Last();
        }
    }
}
