/*
 * Holds one XML download element, with its type and hash attributes and its inner text, for
 * XmlSerializer to read and write.
 */
using System;
using System.Xml.Serialization;

namespace Ixrarel.Updater.XML
{
    [Serializable]
    public class Download
    {
        public const string InstallDownloadType = "install";

        public const string PatchDownloadType = "patch";

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("hash")]
        public string Hash { get; set; }

        /// <summary>
        /// The element's inner text fills this, not an attribute.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
