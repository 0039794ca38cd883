/*
 * Handles options whose value is an enum member, accepting member names in any letter case. Both
 * the parse error and ValueDescription list the quoted member names, and Labels turns each name
 * into display text through the OptionEnumerationDescriptions resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Ixrarel.SpellCheckProvider.Core;
using Ixrarel.SpellCheckProvider.Options.Descriptions;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    internal class EnumCoreSpellCheckerOptionHandler<TOptionValueType> : CoreSpellCheckerOptionHandler<TOptionValueType> where TOptionValueType : struct
    {
        public EnumCoreSpellCheckerOptionHandler(ISpellerCore coreSpellChecker, Func<ISpellerCore, string> valueGetter, Action<ISpellerCore, TOptionValueType> valueSetter)
            : base(coreSpellChecker, valueGetter, valueSetter)
        {
        }

        protected override TOptionValueType GetOptionValueFromString(string value)
        {
            var enumValue = new TOptionValueType();
            // Because case is ignored, a member name typed in any letter case selects that member.
            // A failed parse throws and lists the valid names.
            if (Enum.TryParse(value, true, out enumValue))
            {
                return enumValue;
            }

            throw new ArgumentException($"Received the argument \"{value}\", but it could not be parsed to a value of the type \"{typeof(TOptionValueType)}\". Valid arguments are: {ListValidMembers()}");
        }

        public override string ValueDescription
        {
            // Yields a leading space, the PossibleValuesAre text, the quoted member names and a
            // closing period.
            get { return " " + OptionDescriptions.PossibleValuesAre + " " + ListValidMembers() + "."; }
        }

        public override IEnumerable<string> Labels
        {
            get
            {
                var enumLabelsManager = new ResourceManager(typeof(OptionEnumerationDescriptions));
                // Each member name serves as a resource key, and a name with no entry gives a null
                // label. Labels follow Enum.GetValues order, which sorts by underlying value.
                return GetEnumValuesAsStrings().Select(enumLabelsManager.GetString);
            }
        }

        private IEnumerable<string> GetEnumValuesAsStrings() =>
            Enum.GetValues(typeof(TOptionValueType))
                .Cast<object>()
                .Select(enumValue => enumValue.ToString())
                .ToList();

        private string ListValidMembers()
        {
            return "\"" + String.Join("\", \"", GetEnumValuesAsStrings().ToArray()) + "\"";
        }

    }
}
