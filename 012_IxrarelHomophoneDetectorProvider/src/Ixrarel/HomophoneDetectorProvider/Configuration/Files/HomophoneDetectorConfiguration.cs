/*
 * Exposes the attributes of one configuration element as string properties; each getter and setter
 * goes through the ConfigurationElement indexer under the same name given in its attribute.
 */
using System.Configuration;

namespace Ixrarel.HomophoneDetectorProvider.Configuration.Files
{
	public class HomophoneDetectorConfiguration : ConfigurationElement
	{
		[ConfigurationProperty("cultureId", IsRequired = true, IsKey = true)]
		public string CultureId
		{
			get { return (string) this["cultureId"]; }
			set { this["cultureId"] = value; }
		}

		/// <summary>
		/// Required, like ruleCollectionPath and homophoneMapPath: loading fails if it is missing.
		/// </summary>
		[ConfigurationProperty("engineWordlistPath", IsRequired = true, IsKey = false)]
		public string EngineWordlistPath
		{
			get { return (string) this["engineWordlistPath"]; }
			set { this["engineWordlistPath"] = value; }
		}

		/// <summary>
		/// Also a key, so elements are told apart by cultureId and this together; an absent
		/// attribute reads as "no".
		/// </summary>
		[ConfigurationProperty("userNativeLanguage", IsRequired = false, IsKey = true, DefaultValue = "no")]
		public string UserNativeLanguage
		{
			get { return (string) this["userNativeLanguage"]; }
			set { this["userNativeLanguage"] = value; }
		}

		[ConfigurationProperty("ruleCollectionPath", IsRequired = true, IsKey = false)]
		public string RuleCollectionPath
		{
			get { return (string) this["ruleCollectionPath"]; }
			set { this["ruleCollectionPath"] = value; }
		}

		[ConfigurationProperty("homophoneMapPath", IsRequired = true, IsKey = false)]
		public string HomophoneMapPath
		{
			get { return (string) this["homophoneMapPath"]; }
			set { this["homophoneMapPath"] = value; }
		}

		/// <summary>
		/// Optional; an absent attribute reads as an empty string.
		/// </summary>
		[ConfigurationProperty("packageInfoFilePath", IsRequired = false, IsKey = false, DefaultValue = "")]
		public string PackageInfoFilePath
		{
			get { return (string) this["packageInfoFilePath"]; }
			set { this["packageInfoFilePath"] = value; }
		}
	}
}
