/*
 * Exposes the section's entries as one default collection, so HomophoneDetectorConfiguration
 * elements sit directly inside the section element instead of inside a named child element.
 */
using System.Configuration;

namespace Ixrarel.HomophoneDetectorProvider.Configuration.Files
{
    public class HomophoneDetectorConfigurationsSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(HomophoneDetectorConfigurationsCollection), AddItemName = "HomophoneDetectorConfiguration")]
        public HomophoneDetectorConfigurationsCollection Elements => (HomophoneDetectorConfigurationsCollection) this[""];
    }
}
