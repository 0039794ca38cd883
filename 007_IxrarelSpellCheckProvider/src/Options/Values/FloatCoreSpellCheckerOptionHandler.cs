/*
 * Parses float options with the invariant culture, so a period is always the decimal separator.
 */
using System;
using System.Globalization;
using Ixrarel.SpellCheckProvider.Core;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    internal class FloatCoreSpellCheckerOptionHandler : CoreSpellCheckerOptionHandler<float>
    {
        public FloatCoreSpellCheckerOptionHandler(ISpellerCore coreSpellChecker, Func<ISpellerCore, string> valueGetter, Action<ISpellerCore, float> valueSetter)
            : base(coreSpellChecker, valueGetter, valueSetter)
        {
        }

        protected override float GetOptionValueFromString(string value)
        {
            var floatValue = 0f;
            // Thousands separators are excluded, so "1,000" fails instead of reading as 1000,
            // while signs and exponents still work: "-1e-2" gives -0.01.
            if (float.TryParse(value, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatValue))
            {
                return floatValue;
            }

            throw new ArgumentException("Received the argument \"" + value + "\", but it could not be parsed to a float.");
        }
    }
}
