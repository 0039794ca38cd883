/*
 * Holds the HomophoneDetectorConfiguration entries of the configuration section. Each element
 * created while the section is read is also kept in a private list, and the typed enumerator walks
 * that list rather than the base collection. Elements are keyed by target culture and user
 * language together.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Ixrarel.HomophoneDetectorProvider.Configuration.Files
{
    public class HomophoneDetectorConfigurationsCollection : ConfigurationElementCollection, IEnumerable<HomophoneDetectorConfiguration>
    {
        private readonly List<HomophoneDetectorConfiguration> configurations;

        public HomophoneDetectorConfigurationsCollection()
        {
            configurations = new List<HomophoneDetectorConfiguration>();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            var element = new HomophoneDetectorConfiguration();
            configurations.Add(element);
            return element;
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            var homophoneDetectorConfiguration = (HomophoneDetectorConfiguration) element;
            // For example, CultureId "en-US" with UserNativeLanguage "no" gives the key
            // "en-US::no", so entries that differ only in user language get distinct keys.
            return homophoneDetectorConfiguration.CultureId + "::" + homophoneDetectorConfiguration.UserNativeLanguage;
        }

        public new IEnumerator<HomophoneDetectorConfiguration> GetEnumerator()
        {
            return configurations.GetEnumerator();
        }
    }
}
