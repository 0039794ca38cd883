/*
 * Holds one From=To text replacement pair, with both sides trimmed when set, and a flag for
 * whole-word matching.
 */
using System;
using System.Linq;

namespace RalveVex.Utility
{
    public class Pronunciation
    {
        public string From { get; private set; }
        public string To { get; private set; }
        public bool MatchWholeWords { get; set; }

        public Pronunciation(string from, string to)
        {
            // Trim throws on null, so both arguments must be non-null.
            From = from.Trim();
            To = to.Trim();
        }

        public void Update(string to)
        {
            To = to.Trim();
        }

        public override string ToString()
        {
            // Whole-word rules are prefixed "* " and others two spaces, so lines align; for
            // example, From "colour" and To "kuler" with whole words gives "* colour=kuler".
            if (MatchWholeWords == true)
            {
                return "* " + From + "=" + To;
            }
            else
            {
                return "  " + From + "=" + To;
            }
        }
    }
}
