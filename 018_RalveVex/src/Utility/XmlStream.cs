using System.IO; // for FileInfo
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using static System.Windows.SystemParameters;
using Jalnetro.Components.Common;
using System.Windows.Shell;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

namespace RalveVex.Utility
{
    /// <summary>
    /// Streams nodes out of an XML file lazily; the file stays open until enumeration ends or the
    /// enumerator is disposed.
    /// </summary>
    public static class XmlStream
    {
        /// <summary>
        /// Yields every descendant in document order, so nested elements are followed by their own
        /// text and children.
        /// </summary>
        static IEnumerable<XNode> ExpandContainer(XContainer container)
        {
            foreach (var item in container.DescendantNodes())
            {
                yield return item;
            }
        }

        /// <summary>
        /// Only descendants of type T are yielded; the others are still walked, so matches nested
        /// inside non-matching nodes are found.
        /// </summary>
        static IEnumerable<T> ExpandContainer<T>(XContainer container) where T : XNode
        {
            foreach (var item in container.DescendantNodes())
            {
                var typedItem = item as T;
                if (typedItem != null)
                    yield return typedItem;
            }
        }

        /// <summary>
        /// Reads the top level as well as all child containers of the given XML file.
        /// </summary>
        /// <param name="filePath">The path to the XML file to be parsed.</param>
        /// <param name="settings">(OPTIONAL) The XmlReaderSettings to use when parsing the XML file.</param>
        public static IEnumerable<XNode> Read(string filePath, XmlReaderSettings settings = null)
        {
            using (StreamReader fileReader = new StreamReader(filePath))
            {
                using (XmlReader xmlReader = XmlReader.Create(fileReader, settings))
                {
                    xmlReader.Read();
                    while (!xmlReader.EOF)
                    {
                        XNode node = null;

                        // Node types not listed here, such as whitespace, end tags and the XML
                        // declaration, yield nothing.
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                            case XmlNodeType.Text:
                            case XmlNodeType.CDATA:
                            case XmlNodeType.ProcessingInstruction:
                            case XmlNodeType.Comment:
                            case XmlNodeType.Document:
                            case XmlNodeType.DocumentType:
                                // XNode.ReadFrom reads the whole subtree of an element, so its
                                // children come only from the expansion below, not from the
                                // reader.
                                node = XNode.ReadFrom(xmlReader);
                                break;
                            default:
                                xmlReader.Read();
                                break;
                        }

                        if (node != null)
                            yield return node;

                        // Each element comes first and its descendants after it; for example an
                        // element holding one text node gives the element, then that text.
                        XContainer container = node as XContainer;
                        if (container != null)
                        {
                            foreach (var item in ExpandContainer(container))
                            {
                                yield return item;
                            }
                        }

                        node = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the top level as well as all child containers of the given XML file and casts the parsed <see cref="XNode"/> to the generic type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The generic type <typeparamref name="T"/> which is inherited from <see cref="XNode"/> to which the parsed XNodes will be cast to.</typeparam>
        /// <param name="filePath">The path to the XML file to be parsed.</param>
        /// <param name="settings">(OPTIONAL) The XmlReaderSettings to use when parsing the XML file.</param>
        public static IEnumerable<T> Read<T>(string filePath, XmlReaderSettings settings = null) where T : XNode
        {
            using (StreamReader fileReader = new StreamReader(filePath))
            {
                using (XmlReader xmlReader = XmlReader.Create(fileReader, settings))
                {
                    xmlReader.Read();
                    while (!xmlReader.EOF)
                    {
                        XNode node = null;

                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                            case XmlNodeType.Text:
                            case XmlNodeType.CDATA:
                            case XmlNodeType.ProcessingInstruction:
                            case XmlNodeType.Comment:
                            case XmlNodeType.Document:
                            case XmlNodeType.DocumentType:
                                node = XNode.ReadFrom(xmlReader);
                                break;
                            default:
                                xmlReader.Read();
                                break;
                        }

                        T typedNode = node as T;
                        if (typedNode != null)
                            yield return typedNode;

                        // The container is expanded even when it is not itself a T, so T nodes
                        // inside it are still returned.
                        XContainer container = node as XContainer;
                        if (container != null)
                        {
                            foreach (var item in ExpandContainer<T>(container))
                            {
                                yield return item;
                            }
                        }

                        node = null;
                    }
                }
            }
        }
    }
}
