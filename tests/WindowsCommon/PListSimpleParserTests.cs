using System;
using System.Collections.Generic;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    public class PListSimpleParserTests
    {
        [Fact]
        public void DialectPlistParsesToItsEntries()
        {
            var plist = new PListSimpleParser(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<plist version=""1.0""><dict>
  <key>Vestland</key>
  <dict>
    <key>Bergen - 4601</key><string>bergensk</string>
    <key>Voss - 4621</key><string>vossamål</string>
  </dict>
  <key>Version</key><integer>3</integer>
  <key>Scale</key><real>1.5</real>
  <key>Active</key><true/>
  <key>Codes</key><array><string>a</string><string>b</string></array>
</dict></plist>");

            PListSimpleParser county = plist["Vestland"];
            Assert.Equal("bergensk", (string)county["Bergen - 4601"]);
            Assert.Equal(2, county.Count);
            Assert.Equal(3, (int)plist["Version"]);
            Assert.Equal(1.5f, (float)plist["Scale"]);
            Assert.True((bool)plist["Active"]);
            Assert.Equal(new List<dynamic> { "a", "b" }, (List<dynamic>)plist["Codes"]);
        }

        [Fact]
        public void MalformedPlistIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new PListSimpleParser("<plist><dict><key>d</key><date>2020-01-01</date></dict></plist>"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PListSimpleParser("<plist><dict><key>lonely</key></dict></plist>"));
            Assert.Throws<NullReferenceException>(() => new PListSimpleParser("<notaplist/>"));
        }
    }
}
