/*
 * Parses integer options and throws an ArgumentException naming the input when parsing fails.
 */
using System;
using Ixrarel.SpellCheckProvider.Core;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    internal class IntegerCoreSpellCheckerOptionHandler : CoreSpellCheckerOptionHandler<int>
    {
        public IntegerCoreSpellCheckerOptionHandler(ISpellerCore coreSpellChecker, Func<ISpellerCore, string> valueGetter, Action<ISpellerCore, int> valueSetter)
            : base(coreSpellChecker, valueGetter, valueSetter)
        {
        }

        protected override int GetOptionValueFromString(string value)
        {
            var integerValue = 0;
            // Uses the current culture with the plain integer style: whitespace and a leading sign
            // are allowed. Decimals, null and out-of-range text such as "2147483648" fail.
            if (int.TryParse(value, out integerValue))
            {
                return integerValue;
            }

            throw new ArgumentException("Received the argument \"" + value + "\", but it could not be parsed to an integer.");
        }
    }
}
