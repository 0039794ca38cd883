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
        /// The values travel in the Tuple's own fields; the empty setters only let the data
        /// contract serializer take the members.
        /// </summary>
        [DataMember]
        public string Attribute { get => this.Item1; private set { } }

        [DataMember]
        public string Value { get => this.Item2; private set { } }
    }
}
