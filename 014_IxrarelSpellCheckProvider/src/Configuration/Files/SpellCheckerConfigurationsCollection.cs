using System.Collections.Generic;
using System.Configuration;

namespace Ixrarel.SpellCheckProvider.Configuration.Files
{
    public class SpellCheckerConfigurationsCollection : ConfigurationElementCollection, IEnumerable<SpellCheckerConfiguration>
    {
        private readonly List<SpellCheckerConfiguration> configurations = new List<SpellCheckerConfiguration>();

        protected override ConfigurationElement CreateNewElement()
        {
            var element = new SpellCheckerConfiguration();
            configurations.Add(element);
            return element;
        }

        /// <summary>
        /// The key joins culture, speller type and native language, as the element declares.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            var configuration = (SpellCheckerConfiguration) element;
            return configuration.CultureId + "::" + configuration.SpellerType + "::" + configuration.UserNativeLanguage;
        }

        public new IEnumerator<SpellCheckerConfiguration> GetEnumerator()
        {
            return configurations.GetEnumerator();
        }
    }
}
