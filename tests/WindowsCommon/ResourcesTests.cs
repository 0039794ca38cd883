extern alias textpilot;

using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Ixrarel.LingX;
using Ixrarel.Windows.Common.Properties;
using Xunit;
using TextpilotProductConfig = textpilot::Ixrarel.Textpilot.TextpilotProductConfig;

namespace Parts.Tests.WindowsCommon
{
    public class ResourcesTests
    {
        [Fact]
        public void TextsOnlyTheLibraryHoldsAreFoundUnderTheNameTranslationSourceAsksFor()
        {
            // TranslationSource itself lists the library's types, which fails under Mono (no WPF), so its resource
            // manager, the one of Properties.Resources, is asked: the key the apps' Settings item asks for, and
            // the scanner error of scan-and-read
            Assert.Equal("HotKeyUCHotkeyInUse", Resources.HotKeyUCHotkeyInUse);
            Assert.Equal("MsgBox_ScannerError1", Resources.ResourceManager.GetString("MsgBox_ScannerError1"));
        }

        [Fact]
        public void ThemeDictionariesLieWhereUtilitiesPackUrisPointAt()
        {
            // pack://application:,,,/Ixrarel.Windows.Common;component/Themes/IxrarelGrey.xaml and .../Themes/BaseDark.xaml
            // (WPF itself can't load them under Mono, so the built resource names are checked)
            var names = new HashSet<string>();
            var assembly = typeof(Resources).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Ixrarel.Windows.Common.g.resources")))
                foreach (DictionaryEntry entry in reader)
                    names.Add((string)entry.Key);

            Assert.Contains("themes/ixrarelgrey.baml", names);
            Assert.Contains("themes/basedark.baml", names);
        }

        [Fact]
        public void FileDialogFiltersOfExportImportAndSaveToMp3AreDescriptionAndPatternPairs()
        {
            // Export and import ask TranslationSource, which finds the key under the entry assembly's
            // Properties.Resources (LingX's, Textpilot's); save to MP3 reads the library's own.
            AssertFilter("*.exp", NeutralResources(typeof(LingDysProductConfig).Assembly, "Ixrarel.LingX.Properties.Resources").GetString("TextpilotExportFilter"));
            AssertFilter("*.exp", NeutralResources(typeof(TextpilotProductConfig).Assembly, "Ixrarel.Textpilot.Properties.Resources").GetString("TextpilotExportFilter"));
            AssertFilter("*.mp3", Resources.ReadingService_SaveToFile_mp3);
        }

        /// <summary>
        /// The texts a ResourceManager of that name finds for the neutral culture: the assembly's resource
        /// "name.resources". (Mono can't make the apps' ResourceManagers: they read the assembly's attributes,
        /// and the apps' WPF content-file ones don't load without WPF.)
        /// </summary>
        private static ResourceSet NeutralResources(Assembly assembly, string resourceManagerName)
        {
            return new ResourceSet(assembly.GetManifestResourceStream(resourceManagerName + ".resources"));
        }

        /// <summary>
        /// A file dialog's Filter is "description|pattern" pairs joined by '|'; it refuses any other form
        /// with ArgumentException (the dialog itself needs a display, which the tests lack).
        /// </summary>
        private static void AssertFilter(string pattern, string filter)
        {
            var parts = filter.Split('|');
            Assert.True(parts.Length % 2 == 0, filter);
            Assert.Equal(pattern, parts[1]);
        }
    }
}
