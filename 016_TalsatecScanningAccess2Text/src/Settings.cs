using System;
using System.Collections.Generic;

using System.Xml.Linq;

namespace Talsatec.Scanning.Access2Text
{
    /// <summary>
    /// User settings: where the scanner configuration is kept and, for each OCR language code,
    /// the extra characters ("language plus") the engine should also recognise.
    /// </summary>
    public class Settings
    {
        public enum ConfigFileLocations
        {
            AppData,
            Local,
            ProgramData
        }

        public Settings()
        {
            ConfigFileLocation = ConfigFileLocations.AppData;
            ScanLanguagePlus = new Dictionary<string, string>();
        }

        public ConfigFileLocations ConfigFileLocation { get; set; }
        public Dictionary<string, string> ScanLanguagePlus { get; private set; }

        public void Load(string path)
        {
            XDocument lDoc = XDocument.Load(path);
            ConfigFileLocation = (ConfigFileLocations)Enum.Parse(typeof(ConfigFileLocations), lDoc.Root.Element("configfilelocation").Value.Trim());

            ScanLanguagePlus.Clear();
            foreach (XElement item in lDoc.Root.Element("scanlanguages").Elements("language"))
                ScanLanguagePlus[item.Attribute("code").Value] = item.Attribute("plus").Value;
        }

        public void Save(string path)
        {
            var lLanguages = new XElement("scanlanguages");
            foreach (var item in ScanLanguagePlus)
                lLanguages.Add(new XElement("language", new XAttribute("code", item.Key), new XAttribute("plus", item.Value)));

            new XDocument(new XElement("settings",
                new XElement("configfilelocation", ConfigFileLocation.ToString()),
                lLanguages)).Save(path);
        }
    }
}
