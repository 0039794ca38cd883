/*
 * Answers claim queries from an XML token file in the product's folder under the common
 * application data folder, read once in the constructor. While no file has loaded successfully,
 * HasClaim grants every claim. The GetIxrarelClaims overloads flatten the token's claim types into
 * one claim per value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Ixrarel.Authorization.Client;
using Ixrarel.Authorization.Common;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.Licensing.Debug
{
    public class ClaimsManagerFake : IClaimsManager, IIxrarelClaimsManager
    {
        private static readonly Windows.Logger.ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(ClaimsManagerFake));
        private readonly FakeToken _token;
        private readonly bool _isInitialized;

        public ClaimsManagerFake(IIxrarelProductConfig config)
        {
            // Example: ProductName "P" gives "<common application data>\P\DebugFakeToken.xml".
            var filename = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                $"{config.ProductName}\\DebugFakeToken.xml");
            _isInitialized = false;
            if (File.Exists(filename))
            {
                // Set before the try so that a failed load still leaves a non-null, empty token,
                // which GetIxrarelClaims then reads without a null check.
                _token = new FakeToken();
                try
                {
                    var xmlSerializer = new XmlSerializer(typeof(FakeToken));
                    XmlReader reader = XmlReader.Create(filename);
                    _token = (FakeToken)xmlSerializer.Deserialize(reader);
                    Logger.Debug("Debug fake token successfuly loaded from: " + filename);
                    // Set only after deserialization succeeds, so a malformed file keeps HasClaim
                    // in permissive mode.
                    _isInitialized = true;
                    reader.Close();
                }
                catch (System.Exception ex)
                {
                    Logger.Debug("ClaimsManagerFake initialization exception", ex);
                }
            }
            else
            {
                Logger.Debug($"Debug fake token file was not found at: {filename}. Using default mode.");
            }
        }

        public bool HasClaim(string type, string value)
        {
            // default 'permissive' mode
            if(!_isInitialized)
            {
                return true;
            }
            // Claim types match case-insensitively with the invariant culture; with duplicate
            // types only the first is consulted, and an unknown type is refused once a token has
            // loaded.
            var ct = _token.ClaimTypes.FirstOrDefault(i => i.Type.Equals(type, System.StringComparison.InvariantCultureIgnoreCase));
            if (ct == null)
            {
                return false;
            }
            return ct.Values.Any(i => i.Equals(value, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Adds one claim per listed value; a type with values "x" and "y" adds two claims of that
        /// type.
        /// </summary>
        private void addClaims(List<IxrarelClaim> ixrarelClaims, FakeClaimType claimtype)
        {
            ixrarelClaims.AddRange(claimtype.Values.Select(v => new IxrarelClaim()
            {
                Type = claimtype.Type,
                Value = v
            }));
        }

        public List<IxrarelClaim> GetIxrarelClaims()
        {
            var ixrarelClaims = new List<IxrarelClaim>();
            // With no token file the list is empty, even though HasClaim grants everything in that
            // state.
            if(_token != null)
            {
                foreach(var ct in _token.ClaimTypes)
                {
                    addClaims(ixrarelClaims, ct);
                }
            }
            return ixrarelClaims;
        }

        public List<IxrarelClaim> GetIxrarelClaims(string type)
        {
            var ixrarelClaims = new List<IxrarelClaim>();
            var ct = _token?.ClaimTypes.FirstOrDefault(i => i.Type.Equals(type, System.StringComparison.InvariantCultureIgnoreCase));
            if (ct != null)
            {
                addClaims(ixrarelClaims, ct);
            }
            return ixrarelClaims;
        }

        /// <summary>
        /// No-op: the token is read only in the constructor, so edits to the file take effect only
        /// in a new instance.
        /// </summary>
        public void RefreshClaims()
        {
        }
    }

    /// <summary>
    /// One claimType XML element: its "type" attribute plus repeated "value" child elements.
    /// </summary>
    [System.Serializable]
    public class FakeClaimType
    {
        [XmlAttribute("type")]
        public string Type { get; set; }
        [XmlElement("value")]
        public List<string> Values { get; set; }

    }

    /// <summary>
    /// Root of the token file: a fakeToken element containing any number of claimType elements.
    /// </summary>
    [System.Serializable, XmlRoot("fakeToken")]
    public class FakeToken
    {
        [XmlElement("claimType")]
        public List<FakeClaimType> ClaimTypes { get; set; }
    }
}
