using Talsatec;
using Xunit;

namespace Parts.Tests.RalveVex
{
    public class FeaturesUtilsTests
    {
        // No licence file on this machine: the licence gates RalveVex's settings pages ask must refuse.
        [Fact]
        public void LicenceGatesRefuseWithoutLicenceFile()
        {
            Assert.False(System.IO.File.Exists(Talsatec.PathUtils.LicensingIniFilePath));
            Assert.Equal(FeaturesUtils.OnlineVoiceAvailabilityEnum.FeatureNotLicensed, FeaturesUtils.OnlineVoicesAreLicensedAndShouldBeMadeAvailableToTheUser());
            Assert.False(FeaturesUtils.IsLicensedVersion);
        }
    }
}
