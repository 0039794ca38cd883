/*
 * Maps one spell checker's entry in a .NET configuration file onto typed properties. Culture,
 * speller type and native language together form the element key, and the remaining properties
 * name the engine's data files. Each path getter expands environment variables and, if the result
 * is not rooted, joins it to BaseDirectory.FullPath, which is the application base directory, or
 * its bin folder while an HTTP request is current. Setters store the raw text, so this resolution
 * runs on every read.
 */
using System.IO;
using System.Configuration;
using Ixrarel.SpellCheckProvider.Utilities;
using Ixrarel.SpellCheckProvider.API;
using System;

namespace Ixrarel.SpellCheckProvider.Configuration.Files
{
    public class SpellCheckerConfiguration : ConfigurationElement
    {
        [ConfigurationProperty("cultureId", IsKey = true, IsRequired = true)]
        public string CultureId
        {
            get { return (string)this["cultureId"]; }
            set { this["cultureId"] = value; }
        }

        [ConfigurationProperty("spellerType", IsKey = true, IsRequired = true)]
        public SpellerType SpellerType
        {
            get { return (SpellerType)this["spellerType"]; }
            set { this["spellerType"] = value; }
        }

        /// <summary>
        /// This attribute is part of the key with the two above; when it is absent it reads as
        /// "no", matching the default of the key classes.
        /// </summary>
        [ConfigurationProperty("userNativeLanguage", IsKey = true, IsRequired = false, DefaultValue = "no")]
        public string UserNativeLanguage
        {
            get { return (string)this["userNativeLanguage"]; }
            set { this["userNativeLanguage"] = value; }
        }

        /// <summary>
        /// Required, so the configuration system reports an error on load if the attribute is
        /// missing.
        /// </summary>
        [ConfigurationProperty("engineWordlistPath", IsKey = false, IsRequired = true)]
        public string EngineWordlistPath
        {
            get { return ResolvePath((string)this["engineWordlistPath"]); }
            set { this["engineWordlistPath"] = value; }
        }

        [ConfigurationProperty("engineSortingFilePath", IsKey = false, IsRequired = true)]
        public string EngineSortingFilePath
        {
            get { return ResolvePath((string)this["engineSortingFilePath"]); }
            set { this["engineSortingFilePath"] = value; }
        }

        [ConfigurationProperty("unigramsFilePath", IsKey = false, IsRequired = false, DefaultValue = "")]
        public string UnigramsFilePath
        {
            get
            {
                string originalValue = (string)this["unigramsFilePath"];
                
                // An empty value is returned unchanged. The other optional paths pass "" to
                // ResolvePath, and because "" is not rooted, Path.Combine then returns the base
                // directory itself.
                return originalValue.Length == 0 ? originalValue : ResolvePath(originalValue);
            }
            set { this["unigramsFilePath"] = value; }
        }

        [ConfigurationProperty("engineRulesPath", IsKey = false, IsRequired = true)]
        public string EngineRulesPath
        {
            get { return ResolvePath((string)this["engineRulesPath"]); }
            set { this["engineRulesPath"] = value; }
        }

        [ConfigurationProperty("enginePrefixesPath", IsKey = false, IsRequired = false, DefaultValue = "")]
        public string EnginePrefixesPath
        {
            get { return ResolvePath((string)this["enginePrefixesPath"]); }
            set { this["enginePrefixesPath"] = value; }
        }

        [ConfigurationProperty("engineStopListFilePath", IsKey = false, IsRequired = false, DefaultValue = "")]
        public string EngineStopListFilePath
        {
            get { return ResolvePath((string)this["engineStopListFilePath"]); }
            set { this["engineStopListFilePath"] = value; }
        }

        [ConfigurationProperty("packageInfoFilePath", IsKey = false, IsRequired = false, DefaultValue = "")]
        public string PackageInfoFilePath
        {
            get { return ResolvePath((string)this["packageInfoFilePath"]); }
            set { this["packageInfoFilePath"] = value; }
        }

       
        private string ResolvePath(string path)
        {
            // Variables are expanded first, so one holding an absolute path is then seen as rooted
            // and left alone; a relative data\words.bin under base C:\app\ becomes
            // C:\app\data\words.bin.
            path = ResolveEnvironmentVariables(path);
            
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(BaseDirectory.FullPath, path);
            }

            return path;
        }

        /// <summary>
        /// Environment.ExpandEnvironmentVariables leaves any %NAME% that has no matching variable
        /// unchanged.
        /// </summary>
        private static string ResolveEnvironmentVariables(string path)
        {
            return Environment.ExpandEnvironmentVariables(path);
        }
    }
}
