/*
 * Wraps the user language model as one byte array that can be written to or read from a file. That
 * array is the only member a data contract serializer writes.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Exportable user language model data from the engine.
    /// </summary>
    [DataContract]
    public class UserLanguageModelData
    {
        public UserLanguageModelData()
        {
            ByteData = null;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file, and the whole array is written. ByteData has
        /// to be set first, because the constructor leaves it null.
        /// </summary>
        public void WriteToBinaryFile(string filename)
        {
            FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            stream.Write(ByteData, 0, ByteData.Length);
            stream.Close();
        }

        /// <summary>
        /// Reads the entire file into ByteData in a single call.
        /// </summary>
        public static UserLanguageModelData CreateFromBinaryFile(string filename)
        {
            var langModelData = File.ReadAllBytes(filename);
            return new UserLanguageModelData { ByteData = langModelData };
        }

        public override bool Equals(object obj)
        {
            UserLanguageModelData s = obj as UserLanguageModelData;
            // The default byte[] comparer uses reference equality, so the same bytes held in
            // separate arrays do not make two instances equal.
            return s != null && EqualityComparer<byte[]>.Default.Equals(this.ByteData, s.ByteData);
        }

        public override int GetHashCode()
        {
            return 1113446047 + EqualityComparer<byte[]>.Default.GetHashCode(this.ByteData);
        }

        #region DataMember properties


        [DataMember]
        public byte[] ByteData { get; set; }

        #endregion
    }
}
