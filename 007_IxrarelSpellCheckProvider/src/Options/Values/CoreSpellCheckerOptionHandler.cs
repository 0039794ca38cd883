/*
 * Base for handlers that tie a string-valued option to one typed speller core property through a
 * getter and a setter delegate. Writes run from string to the subclass parser to the setter. Reads
 * return the getter's string unchanged, so formatting comes from the getter or an override.
 */
using System;
using System.Collections.Generic;
using Ixrarel.SpellCheckProvider.Core;
using Ixrarel.SpellCheckProvider.Options.Descriptions;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    internal abstract class CoreSpellCheckerOptionHandler<TOptionValueType> : ICoreSpellCheckerOptionHandler where TOptionValueType : struct 
    {
        private readonly ISpellerCore coreSpellChecker;
        private readonly Func<ISpellerCore, string> valueGetter;
        private readonly Action<ISpellerCore, TOptionValueType> valueSetter;

        protected CoreSpellCheckerOptionHandler(ISpellerCore coreSpellChecker, Func<ISpellerCore, string> valueGetter, Action<ISpellerCore, TOptionValueType> valueSetter )
        {
            this.coreSpellChecker = coreSpellChecker;
            this.valueGetter = valueGetter;
            this.valueSetter = valueSetter;
        }

        public virtual void SetValue(string value)
        {
            // Parsing runs before the setter, so a value that fails to parse leaves the core
            // unchanged.
            valueSetter(coreSpellChecker, GetOptionValueFromString(value));
        }

        public virtual string GetValue()
        {
            return valueGetter(coreSpellChecker);
        }

        public virtual string ValueDescription
        {
            get { return string.Empty; }
        }

        public virtual IEnumerable<string> Labels
        {
            // By default there is a single SelectedLabel entry, and a new list is built on each
            // read.
            get { return new List<string> {OptionDescriptions.SelectedLabel}; }
        }

        protected abstract TOptionValueType GetOptionValueFromString(string value);
    }
}
