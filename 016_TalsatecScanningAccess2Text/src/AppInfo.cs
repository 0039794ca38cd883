/*
 * Works out and creates the folder where settings are kept, and exposes it with the executable's
 * directory and a product secret as static properties. The static constructor runs once, on first
 * use of any member. It reads Data\FixedSettings.xml under the base directory. It then joins the
 * settingslocation element's text onto the base folder named by that element's root attribute.
 */
using System;

using System.Xml.Linq;
using System.IO;

namespace Talsatec.Scanning.Access2Text
{
    static internal class AppInfo
    {
        static AppInfo()
        {
            ExeDirectory = AppDomain.CurrentDomain.BaseDirectory;
            ProductSecret = "PRODUCT_SECRET_PLACEHOLDER";

            // If the file, the settingslocation element or its root attribute is missing, the
            // constructor throws. Every later access to AppInfo then fails with a
            // TypeInitializationException.
            XDocument lDoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory + "\\Data\\FixedSettings.xml");
            XElement lSettingsLocationNode = lDoc.Root.Element("settingslocation");
            string lSettingsLocationRoot = lSettingsLocationNode.Attribute("root").Value;
            // Example: root="AppData" with element text " MyApp\Settings " gives "<roaming app
            // data>\MyApp\Settings\". The text is trimmed and a backslash is added before and
            // after it when absent.
            switch (lSettingsLocationRoot)
            {
                case "AppData":
                    SettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    SettingsFolder += lSettingsLocationNode.Value.Trim();
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    break;

                case "LocalAppData":
                    SettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    SettingsFolder += lSettingsLocationNode.Value.Trim();
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    break;

                case "Documents":
                    SettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    SettingsFolder += lSettingsLocationNode.Value.Trim();
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    break;

                case "AppPath":
                    SettingsFolder = AppDomain.CurrentDomain.BaseDirectory;
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    SettingsFolder += lSettingsLocationNode.Value.Trim();
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    break;

                // Any other root value, including an empty one, treats the element text as the
                // whole folder path, relative or absolute.
                default:
                    SettingsFolder = lSettingsLocationNode.Value.Trim();
                    if (!SettingsFolder.EndsWith("\\"))
                        SettingsFolder += "\\";
                    break;
            }

            // The folder is created here, so callers can write into SettingsFolder without
            // checking that it exists.
            if (!Directory.Exists(SettingsFolder))
                Directory.CreateDirectory(SettingsFolder);
        }

        /// <summary>
        /// This path always ends with a backslash, so a file name can be appended directly.
        /// </summary>
        public static string SettingsFolder { get; private set; }
        public static string ProductSecret { get; set; }
        public static string ExeDirectory { get; private set; }
    }
}
