/*
 * Parses and reports boolean core options; GetValue lowercases the getter's text, so a bool
 * formatted as "True" is reported as "true".
 */
using System;
using Ixrarel.SpellCheckProvider.Core;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    internal class BooleanCoreSpellCheckerOptionHandler : CoreSpellCheckerOptionHandler<bool>
    {
        public BooleanCoreSpellCheckerOptionHandler(ISpellerCore coreSpellChecker, Func<ISpellerCore, string> valueGetter, Action<ISpellerCore, bool> valueSetter)
            : base(coreSpellChecker, valueGetter, valueSetter)
        {
        }

        public override string GetValue()
        {
            return base.GetValue().ToLower();
        }

        protected override bool GetOptionValueFromString(string value)
        {
            // bool.Parse ignores letter case and surrounding whitespace, and throws on any other
            // text, including null.
            return bool.Parse(value);
        }
    }
}
