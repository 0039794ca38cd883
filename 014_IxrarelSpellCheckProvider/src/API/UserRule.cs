using System;
using System.Runtime.Serialization;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Representation of a user rule.
    ///
    /// This is simply a Tuple data structure with two string values being an attribute name and 
    /// an attribute value pair for any attribute value that user can use for specifying a rule 
    /// that they wish to process.
    /// </summary>
    [DataContract]
    public class UserRule : Tuple<string, string>
    {
        /// <summary>
        /// Equality comes from Tuple and uses both Attribute and Value.
        /// </summary>
        public UserRule(string attribute, string value) : base(attribute, value)
        {
        }

        /// <summary>
        /// Both data members are getter-only.
        /// </summary>
        [DataMember]
        public string Attribute => this.Item1;

        [DataMember]
        public string Value => this.Item2;
    }
}
