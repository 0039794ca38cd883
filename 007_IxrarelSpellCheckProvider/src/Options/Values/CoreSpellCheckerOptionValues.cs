/*
 * Exposes a speller core's options by id, backed by the handler map the factory builds for that
 * core. Each access checks the id first, so an unknown id raises an ArgumentException that lists
 * every valid id rather than a KeyNotFoundException. Ids match case-insensitively because of the
 * factory's comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Core;
using Ixrarel.SpellCheckProvider.Options.Descriptions;

namespace Ixrarel.SpellCheckProvider.Options.Values
{
    internal class CoreSpellCheckerOptionValues
    {
        private readonly Dictionary<string, ICoreSpellCheckerOptionHandler> coreSpellCheckerOptionHandlers; 
        public CoreSpellCheckerOptionValues(ISpellerCore coreSpellChecker)
        {
            coreSpellCheckerOptionHandlers = OptionHandlerFactory.CreateOptionHandlers(coreSpellChecker);
        }

        public IEnumerable<string> OptionIds
        {
            // Returns a copied list, so callers can't change the handler map through it.
            get { return coreSpellCheckerOptionHandlers.Keys.ToList(); }
        }

        public IOptionDescription GetOptionDescription(string optionId)
        {
            CheckOptionIdExists(optionId);
            return OptionDescription.Create(optionId, coreSpellCheckerOptionHandlers[optionId].ValueDescription, coreSpellCheckerOptionHandlers[optionId].Labels);
        }

        public string GetOptionValue(string optionId)
        {
            CheckOptionIdExists(optionId);
            return coreSpellCheckerOptionHandlers[optionId].GetValue();
        }

        public void SetOptionValue(string optionId, string value)
        {
            CheckOptionIdExists(optionId);
            coreSpellCheckerOptionHandlers[optionId].SetValue(value);
        }

        private void CheckOptionIdExists(string optionId)
        {
            // A null id makes ContainsKey throw ArgumentNullException before this message is
            // built.
            if (!coreSpellCheckerOptionHandlers.ContainsKey(optionId))
            {
                throw new ArgumentException("Received the option id argument \""+ optionId +"\", but it did not match a valid option id. Valid arguments are: " + ListOptionIds());
            }
        }

        private string ListOptionIds()
        {
            // Quotes and comma-joins the ids, so ids A and B give "A", "B".
            return "\"" + String.Join("\", \"", OptionIds.ToArray()) + "\"";
        }
        
    }
}
