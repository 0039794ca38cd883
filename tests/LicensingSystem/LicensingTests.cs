using System;
using Xunit;

namespace Parts.Tests.LicensingSystem
{
    // Under Mono only what runs without GetVolumeInformationW (the machine fingerprint in every
    // key and demo hash) and without WPF (CheckNewKey's wait cursor) can be tested.
    public class LicensingTests
    {
        [Fact]
        public void LicenceWindowTextComesInTheStoredLanguageElseEnglish()
        {
            string stored = LicensingInfo.mStoredLanguage;
            try
            {
                LicensingInfo.mStoredLanguage = "de";
                Assert.Equal("Demo starten", GetLanguage.GetLicenceWindowLanguage("RunDemo"));

                LicensingInfo.mStoredLanguage = "fr";
                Assert.Equal("Run demo", GetLanguage.GetLicenceWindowLanguage("RunDemo"));

                Assert.Equal("xx", GetLanguage.GetLicenceWindowLanguage("NoSuchText"));
            }
            finally
            {
                LicensingInfo.mStoredLanguage = stored;
            }
        }

        [Fact]
        public void WithoutStoredKeyOrDemoTheProductIsRefused()
        {
            string product = "Test Product " + Guid.NewGuid();

            Assert.False(LicensingInfo.RalveVexLicenceCheck(product, "PRODUCT_SECRET_TEST"));
            Assert.Equal(LicensingInfo.LicenceKeyState.Unknown, LicensingInfo.LastKeyState);
            Assert.Equal(0, LicensingInfo.DemoDaysLeft(false));
        }
    }
}
