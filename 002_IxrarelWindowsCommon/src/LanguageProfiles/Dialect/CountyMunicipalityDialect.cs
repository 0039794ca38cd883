/*
 * A data-contract record linking a county and municipality, with the municipality's number, to a
 * dialect name; two instances are equal when all four strings match.
 */
using System.Runtime.Serialization;

namespace Ixrarel.Windows.Common.LanguageProfiles.Dialect
{
    [DataContract]
    public class CountyMunicipalityDialect
    {
        [DataMember]
        public string County { get; set; }
        [DataMember]
        public string Municipality { get; set; }
        [DataMember]
        public string MunicipalityNumber { get; set; }
        [DataMember]
        public string Dialect { get; set; }
        /// <summary>
        /// Display text only, not serialized; e.g. County "A" and Municipality "B" give "A - B".
        /// </summary>
        public string CountyAndMunicipalityDisplay => County + " - " + Municipality;

        public override bool Equals(object obj)
        {
            var other = obj as CountyMunicipalityDialect;
            if (other == null)
            { return false; }
            // Static string.Equals treats two nulls as equal, so instances with the same unset
            // fields compare equal.
            return
                string.Equals(County, other.County) &&
                string.Equals(Municipality, other.Municipality) &&
                string.Equals(MunicipalityNumber, other.MunicipalityNumber) &&
                string.Equals(Dialect, other.Dialect);
        }

        /// <summary>
        /// Parameterless constructor used by the data-contract serializer; all fields stay null.
        /// </summary>
        public CountyMunicipalityDialect()
        {
        }

        public CountyMunicipalityDialect(string county, string municipality, string municipalityNumber, string dialect)
        {
            County = county;
            Municipality = municipality;
            MunicipalityNumber = municipalityNumber;
            Dialect = dialect;
        }

        /// <summary>
        /// Expects "name/number": "B/0301" gives Municipality "B" and MunicipalityNumber "0301",
        /// with Dialect set to empty. Input without a '/' throws IndexOutOfRangeException, and
        /// anything after a second '/' is ignored.
        /// </summary>
        public CountyMunicipalityDialect(string county, string municipalityAndNumber)
        {
            County = county;
            Municipality = municipalityAndNumber.Split('/')[0];
            MunicipalityNumber = municipalityAndNumber.Split('/')[1];
            Dialect = "";
        }
    }
}
