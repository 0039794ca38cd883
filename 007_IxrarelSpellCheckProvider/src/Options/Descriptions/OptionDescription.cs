/*
 * Builds an option description whose heading and description text come from two resource tables
 * keyed by the option id. Extra value text is appended to the description.
 */
using System.Collections.Generic;
using System.Resources;
using Ixrarel.SpellCheckProvider.API;

namespace Ixrarel.SpellCheckProvider.Options.Descriptions
{
    public class OptionDescription : IOptionDescription
    {
        public static IOptionDescription Create(string optionId, string additionalValueDescription, IEnumerable<string> labels)
        {
            // New resource managers are made on every call. A missing id gives a null heading, and
            // for the description, null plus the appended text yields just that text, e.g. null +
            // " (0-5)" gives " (0-5)".
            var optionDescriptionHeadingsResourceManager = new ResourceManager(typeof(OptionDescriptionHeadings));
            var optionDescriptionsResourceManager = new ResourceManager(typeof(OptionDescriptions));

            return new OptionDescription
            {
                Id = optionId,
                Heading = optionDescriptionHeadingsResourceManager.GetString(optionId),
                Description = optionDescriptionsResourceManager.GetString(optionId) + additionalValueDescription,
                Labels = labels
            };
        }

        public string Id { get; private set; }
        public string Description { get; private set; }
        public string Heading { get; private set; }
        public IEnumerable<string> Labels { get; private set; }
    }
}
