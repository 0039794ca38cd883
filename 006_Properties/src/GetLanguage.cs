using System;
using System.Windows;
using System.Xml.Linq;

class GetLanguage
{
    /// <summary>
    /// Returns the entry for mStoredLanguage, otherwise the English entry. It returns "xx" when the
    /// key is missing, when neither language matches, or on any load error.
    /// </summary>
    public static string GetLicenceWindowLanguage(string key)
    {
        try
        {
            // Read the embedded Languages.xml
            XDocument doc = XDocument.Load(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Talsatec.LicensingSystem.Languages.xml"));
            XElement language = doc.Element("language").Element("contents");
            var items = language.Elements("item");
            foreach (var item in items)    // iterate through all items
            {
                if (item.Element("key").Value == key)
                {
                    XElement en = null;
                    var contents = item.Elements("content");
                    foreach (var content in contents)    // And find the content for the language.
                    {
                        // The English match is kept as a fallback in case no content for the
                        // stored language comes later in the item.
                        if (content.Attribute("language").Value == "en")    // Remember the english value as fallback.
                        {
                            en = content;
                        }
                        if (content.Attribute("language").Value == LicensingInfo.mStoredLanguage) // Use the value for the stored language.
                        {
                            return content.Value;
                        }
                    }
                    return en.Value;
                }
            }
            return "xx";
        }
        catch
        {
            return "xx";
        }
    }
}
