using System.Configuration;

namespace Ixrarel.SpellCheckProvider.Configuration.Files
{
    public class SpellCheckerConfigurationsSection : ConfigurationSection
    {
        /// <summary>
        /// The unnamed default collection lets entries sit directly inside the section element.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(SpellCheckerConfigurationsCollection), AddItemName = "SpellCheckerConfiguration")]
        public SpellCheckerConfigurationsCollection Elements => (SpellCheckerConfigurationsCollection) this[""];
    }
}
