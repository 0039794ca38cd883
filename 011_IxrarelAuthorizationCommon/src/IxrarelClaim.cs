/*
 * Converts between framework Claim objects and a form whose value can carry one suffix. ToClaim
 * appends a Unix-seconds expiry after ':' or a licence type after ','. FromClaim splits the value
 * back apart, reading the suffix as a licence type only for the licence-type claim and as an
 * expiry otherwise.
 */
using Newtonsoft.Json;
using System;
using System.Security.Claims;

namespace Ixrarel.Authorization.Common
{
    public class IxrarelClaim
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public DateTimeOffset? Expiration { get; set; }
        public string LicenseType { get; set; }

        public IxrarelClaim()
		{

		}

        public IxrarelClaim(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public IxrarelClaim(string type, string value, Nullable<DateTimeOffset> expiration)
        {
            Type = type;
            Value = value;
            Expiration = expiration;
        }

        public IxrarelClaim(string type, string value, string licenseType)
        {
            Type = type;
            Value = value;
            LicenseType = licenseType;
        }

        public Claim ToClaim()
        {
            if (Expiration != null)
            {
                // Expiration takes precedence, so a claim with both set loses its licence type.
                return new Claim(Type, $"{Value}:{UnixTime.ToUnixTime(Expiration.Value)}");
            }
            else if (LicenseType != null)
            {
                return new Claim(Type, Value + "," + LicenseType);
            }

            return new Claim(Type, Value ?? "");
        }

        public static IxrarelClaim FromClaim(string type, string value)
        {
            try
            {
                var ixrarelClaim = new IxrarelClaim();
                // Either separator splits, so "abc:60" gives value "abc" and an expiry 60 seconds
                // after the epoch; parts past the second are dropped.
                var valueParts = value.Split(new[] { ':', ',' });

                // No suffix, or an empty one as in "abc:", leaves both Expiration and LicenseType
                // null.
                if (valueParts.Length < 2 || String.IsNullOrEmpty(valueParts[1]))
                {
                    ixrarelClaim.Expiration = null;
                    ixrarelClaim.LicenseType = null;
                }
                else if (type.Equals(IxrarelConstants.ClaimTypes.LicenseType))
                {
                    ixrarelClaim.LicenseType = valueParts[1];
                }
                else
                {
                    ixrarelClaim.Expiration = UnixTime.FromUnixTime(Int64.Parse(valueParts[1]));
                }

                ixrarelClaim.Type = type;
                ixrarelClaim.Value = valueParts[0];

                return ixrarelClaim;
            }
            catch (Exception)
            {
                // Null input, a non-numeric expiry or any other failure returns null instead of
                // throwing.
                return null;
            }
        }
    }




}
