/*
 * Fixed settings for the Lingdys product, reached through one static instance typed as the
 * product-config interface so callers never construct it. Almost every member is a constant string
 * override: registry-style settings path, data folder names, branding, licensing scope and the
 * variant codes for each language pack. The private constructor builds the main product variant
 * list from those variant overrides, and the plus and school variants reuse the Norwegian pack
 * code.
 */
using System;
using System.Collections.Generic;
using Ixrarel.Windows.Common;

namespace Ixrarel.LingX
{
    public class LingDysProductConfig : ProgramProductConfig
    {
        public static readonly IIxrarelProductConfig Instance = new LingDysProductConfig();

        private LingDysProductConfig()
        {
            // The list is built from the variant properties, so its five entries always match the
            // codes below; calling them from the constructor is fine because each override returns
            // a constant.
            _mainProductsVariantNames = new List<string>
            { 
                NorwegianPackVariant, 
                EnglishPackVariant, 
                GermanPackVariant,
                SpanishPackVariant,
                FrenchPackVariant               
            };
        }

        public override bool IsDebug => false;

        public override string SettingsPath => "Lingdys\\Settings";
        public override string CommonDataFolder => "Lingdys";
        /// <summary>
        /// Both application-data paths end with a backslash, so callers can append a file name
        /// directly, unlike the bare CommonDataFolder name.
        /// </summary>
        public override string CommonApplicationDataFolder => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Lingdys\\";
        public override string ApplicationDataFolder => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lingdys\\";
        public override string ProductName => "Lingdys";
        public override string PlusVariant => "LINGDYSNORSK";
        public override string SchoolVariant => "LINGDYSNORSK";
        public override string ImageSource => "/Resources/LingdysLogo.png";
        public override string ReleaseNotesFileName => "Lingdys.ReleaseNotes.txt";
        public override string NorwegianPackVariant => "LINGDYSNORSK";
        public override string EnglishPackVariant => "LINGDYSENGELSK";
        public override string GermanPackVariant => "LINGDYSTYSK";
        public override string SpanishPackVariant => "LINGDYSSPANSK";
        public override string FrenchPackVariant => "LINGDYSFRANSK";
        public override string ClientId => "YOUR_CLIENT_ID";
        public override string LicensingScopeConstant => "lingdys_1";
        public override string ThemeAccentColorName => "Red";
    }
}
