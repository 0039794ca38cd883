using System.Collections;
using System.Collections.Generic;
using System.Resources;
using Ixrarel.Windows.Common.Properties;
using Xunit;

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
    }
}
