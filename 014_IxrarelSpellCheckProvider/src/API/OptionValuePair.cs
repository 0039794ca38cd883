/*
 * Names the two items of a string Tuple as option id and value; equality is the Tuple's.
 */
using System;

namespace Ixrarel.SpellCheckProvider.API
{
    public class OptionValuePair : Tuple<string, string>
    {
        public OptionValuePair(string option, string value) : base(option, value)
        { }

        public string Option => this.Item1;

        public string Value => this.Item2;
    }
}
