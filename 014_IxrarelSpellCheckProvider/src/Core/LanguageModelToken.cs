/*
 * Defines the tokens that language-model prediction consumes. LMToken is either a text word or a
 * textless paragraph or sentence marker. LMPrefixToken holds the word being typed, with an
 * optional leading part that is marked ignorable. The constructors enforce these shapes, so code
 * that receives the tokens need not check them again.
 */
using System;
using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.Core
{
    public class LMPrefixToken
    {
        public string IgnorablePrefixPart { get; }
        public string Prefix { get; }

        /// <summary>
        /// ignorablePrefixPart may be null; when given it must be a leading substring of prefix, so
        /// ("(", "(hel") passes while ("x", "hel") throws.
        /// </summary>
        public LMPrefixToken(string ignorablePrefixPart, string prefix)
        {
            // The length test runs first so that the Substring below cannot read past the end of
            // prefix.
            if (ignorablePrefixPart != null && ignorablePrefixPart.Length > prefix.Length)
            {
                throw new ArgumentException("ignorablePrefixPart must match the start of prefix.");
            }
            if (ignorablePrefixPart != null && prefix.Substring(0, ignorablePrefixPart.Length) != ignorablePrefixPart)
            {
                throw new ArgumentException("ignorablePrefixPart must match the start of prefix.");
            }
            IgnorablePrefixPart = ignorablePrefixPart;
            Prefix = prefix;
        }

        public override bool Equals(object obj)
        {
            LMPrefixToken s = obj as LMPrefixToken;
            // A null ignorable part and an empty one count as different here, because string ==
            // treats them as unequal.
            return s != null && (this.IgnorablePrefixPart == s.IgnorablePrefixPart) && (this.Prefix == s.Prefix);
        }

        public override int GetHashCode()
        {
            // unchecked lets the hash wrap on overflow; the default string comparer hashes a null
            // part as 0.
            unchecked
            {
                int hashCode = -1902346386;
                hashCode = (-1521134295 * hashCode) + EqualityComparer<string>.Default.GetHashCode(IgnorablePrefixPart);
                hashCode = (-1521134295 * hashCode) + EqualityComparer<string>.Default.GetHashCode(Prefix);
                return hashCode;
            }
        }
    }

    public class LMToken
    {
        /// <summary>
        /// The marker factories pass "", so marker tokens carry empty rather than null Text.
        /// </summary>
        public static LMToken CreateSentenceBoundaryToken()
        {
            return new LMToken(LMTokenType.SentenceBoundary, "");
        }

        public static LMToken CreateParagraphBeginToken()
        {
            return new LMToken(LMTokenType.ParagraphBegin, "");
        }

        public static LMToken CreateParagraphEndToken()
        {
            return new LMToken(LMTokenType.ParagraphEnd, "");
        }

        /// <summary>
        /// Empty text throws as well as null, the same rule the constructor applies.
        /// </summary>
        public static LMToken CreateTextToken(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("A text-type LMToken cannot be created with a null text parameter.");
            }
            return new LMToken(LMTokenType.Text, text);
        }

        /// <summary>
        /// A Text token needs non-empty text, and a marker token needs null or empty text, so
        /// (SentenceBoundary, "x") throws.
        /// </summary>
        public LMToken(LMTokenType type, string text)
        {
            if (string.IsNullOrEmpty(text) && type == LMTokenType.Text)
            {
                throw new ArgumentException("A text-type LMToken cannot be created with a null or empty text parameter.");
            }
            if (type != LMTokenType.Text && !string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("A non-text-type LMToken should have a null or empty text parameter.");
            }
            TokenType = type;
            Text = text;
        }

        public LMTokenType TokenType { get; }

        public string Text { get; }
    }
}
