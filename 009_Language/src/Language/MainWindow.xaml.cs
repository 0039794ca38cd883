using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;
using Talsatec;

namespace Language
{
    public partial class MainWindow
    {
        private static readonly string SettingsFile = "RalveVex.UserSettings.ini";
        private static readonly string LanguagesFile = "LanguagesToShow.xml";
        private static readonly string TranslationsFile = "RalveVex.Language.xml";

        /// <summary>
        /// Static so the XAML can bind to it through x:Static; the window's radio button and list
        /// both follow Value.
        /// </summary>
        public static Observable<bool> UseCustomLanguages { get; set; } = new Observable<bool>();
        public static ObservableCollection<LanguageItem> LanguageList { get; set; } = new ObservableCollection<LanguageItem>();
        /// <summary>
        /// Lowercased so it matches the ids compared below, for example "nl-be".
        /// </summary>
        static string LanguageCode = CultureInfo.CurrentUICulture.Name.ToLowerInvariant();
        static Dictionary<string, bool> LangDict = new Dictionary<string, bool>();

        public static string SettingsPath;
        public static string InstallPath;

        static I18N I18N;

        public MainWindow()
        {
            // RalveVex's settings folder, where it reads UseCustomLanguages and LanguagesToShow.xml
            SettingsPath = Talsatec.PathUtils.SettingsPath;
            InstallPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            try
            {
                string iniFile = Path.Combine(SettingsPath, SettingsFile);
                if (File.Exists(iniFile))
                {
                    UseCustomLanguages.Value = IniFiles.GetIniValue("UserSettings", "UseCustomLanguages", iniFile, "0") == "1";
                }
                // Subscribed after the initial read so that loading the stored value does not
                // write it straight back.
                UseCustomLanguages.PropertyChanged += (s, e) =>
                {
                    IniFiles.SetIniValue("UserSettings", "UseCustomLanguages", iniFile, UseCustomLanguages.Value ? "1" : "0");
                };
            }
            catch (Exception)
            {
            }

            // A forced language in config.ini is used exactly as written, without the two-letter
            // shortening below.
            string langCode = IniFiles.GetIniValue("I18N", "ForcedLanguage", Path.Combine(SettingsPath, "config.ini"), "");
            if (!string.IsNullOrWhiteSpace(langCode))
            {
                LanguageCode = langCode;
            }
            else
            {
                var lowerLangCode = LanguageCode.ToLowerInvariant();
                // RalveVex's I18N forms the id under which it reads the ticks (from its Languages.xml
                // beside this program): the full code if listed, else the language part ("en-gb" is
                // "en", "ca-es" is "es"), else "en-us" ("nb-no"); that id is used where it differs.
                if (lowerLangCode != RalveVex.Resources.I18N.NativeLanguage.LanguageCode)
                {
                    LanguageCode = RalveVex.Resources.I18N.NativeLanguage.LanguageCode;
                }
            }

            try
            {
                var langXml = Path.Combine(InstallPath, TranslationsFile);
                if (File.Exists(langXml))
                {
                    // Only the two-letter part is used for interface text, so "en-gb" looks up
                    // "en" translations.
                    I18N = new I18N(LanguageCode.Substring(0, 2), langXml);
                }
            }
            catch (Exception)
            {
            }

            InitializeComponent();

            // If the translations file was missing or failed to load, I18N is still null and the
            // options are left without text.
            SystemLanguageOption.Content = I18N?["SystemLanguageOption"];
            CustomLanguageOption.Content = I18N?["CustomLanguageOption"];

            try
            {
                string langPath = LanguagesPath;

                if (File.Exists(langPath))
                {
                    XmlDocument doc = new XmlDocument() { PreserveWhitespace = true }; ;
                    doc.Load(langPath);

                    XmlElement root = doc.DocumentElement;
                    // Get the list of languages in Talsatec Read
                    var nodes = root.SelectNodes("//language/languagesToShow/systemLanguage");
                    foreach (XmlNode node in nodes)
                    {
                        //It will always be in the file (it gets added by the installer), even if the language is English
                        //ReadPAL always uses the en.xml fallback anyway, so don't allow people to turn it off
                        if (node.Attributes["id"].InnerText.ToUpperInvariant() != "EN")
                        {
                            // A repeated id throws here, and the empty catch below leaves the list
                            // unfilled.
                            LangDict.Add(node.Attributes["id"].InnerText, false);
                        }
                    }
                    // Get the currently used languages
                    var shows = root.SelectNodes("//language/languagesToShow/systemLanguage[@id='" + LanguageCode + "']/show");
                    foreach (XmlNode node in shows)
                    {
                        // Indexer assignment also adds "show" entries that have no matching
                        // systemLanguage node, so they appear in the list too.
                        LangDict[node.InnerText] = true;
                    }
                    // Add them to the window's ListView
                    foreach (var key in LangDict.Keys)
                    {
                        // Language names come from the translations file, keyed by language code.
                        LanguageList.Add(new LanguageItem(key, I18N[key], LangDict[key]));
                    }
                }
            }
            catch
            {
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            // Get the @id of the correct <systemLanguage> node and use 
            // it to replace the list of languages inside it with those
            // currently enabled
            string key = (sender as System.Windows.Controls.CheckBox).Tag as string;
            bool? val = (sender as System.Windows.Controls.CheckBox).IsChecked;
            if (!string.IsNullOrEmpty(key))
            {
                // A checkbox without a Tag changes nothing, but the file is still rewritten.
                LangDict[key] = val.GetValueOrDefault();
            }

            // Always writes to the file, since the old method's too open to functional errors
            WriteLanguagesFile();
        }

        // The user's list in the settings folder once saved, else RalveVex's own beside this program
        private static string LanguagesPath => File.Exists(Path.Combine(SettingsPath, LanguagesFile)) ? Path.Combine(SettingsPath, LanguagesFile) : Path.Combine(InstallPath, LanguagesFile);

        // Private method to write current settings to the LanguagesFile
        private void WriteLanguagesFile()
        {
            try
            {
                string langPath = LanguagesPath;

                if (File.Exists(langPath))
                {
                    // Open the languages settings file (RalveVex's own until the user's is saved)
                    XmlDocument doc = new XmlDocument();
                    doc.PreserveWhitespace = true;
                    doc.Load(langPath);

                    XmlNode root = doc.DocumentElement;
                    // Get the list of languages currently enabled in Talsatec Read
                    var nodes = root.SelectNodes("//language/languagesToShow/systemLanguage[@id='" + LanguageCode + "']");
                    // RalveVex's default list has a node for every id I18N forms; if a saved list has
                    // none for the current id, node is null and the exception is swallowed below, so
                    // nothing is saved.
                    XmlNode node = nodes[0];
                    // Delete the current list of language settings...
                    for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        node.RemoveChild(node.ChildNodes[i]);
                    }
                    // ...And write a fresh list of languages
                    foreach (var key in LangDict.Keys)
                    {
                        if (LangDict[key])
                        {
                            XmlNode lang = doc.CreateElement("show");
                            lang.InnerText = key;
                            node.AppendChild(lang);
                        }
                    }
                    doc.Save(Path.Combine(SettingsPath, LanguagesFile));
                }
            }
            catch
            {
                // It's okay to fail silently, as the worst thing that happens is that a language button is missing
            }
        }
    }
}
