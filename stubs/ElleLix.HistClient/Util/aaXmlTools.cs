// Stand-in for the historian client utility library (ElleLix.HistClient.Util): aaXmlTools (writes
// and reads the attributes and children of one settings element, and names the per-user settings
// files) and SecureXmlDocument (an XmlDocument that resolves no external entities).
using System;
using System.IO;
using System.Xml;

namespace ElleLix.HistClient.Util
{
    /// <summary>An XmlDocument that never resolves external entities or DTDs.</summary>
    public class SecureXmlDocument : XmlDocument
    {
        /// <summary>Creates an empty document with no XML resolver.</summary>
        public SecureXmlDocument()
        {
            XmlResolver = null;
        }

        /// <summary>Loads the file with DTD processing prohibited.</summary>
        /// <param name="filename">The file.</param>
        public override void Load(string filename)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                Load(reader);
            }
        }
    }

    /// <summary>Reads and writes the settings kept as attributes and children of one element.</summary>
    public class aaXmlTools : IDisposable
    {
        private readonly XmlDocument m_document;
        private readonly XmlElement m_element;

        /// <summary>Works on an element of the given document.</summary>
        /// <param name="document">The document that creates new nodes.</param>
        /// <param name="element">The settings element.</param>
        public aaXmlTools(XmlDocument document, XmlElement element)
        {
            m_document = document;
            m_element = element;
        }

        /// <summary>Works on an element of its own document.</summary>
        /// <param name="element">The settings element.</param>
        public aaXmlTools(XmlElement element)
            : this(element.OwnerDocument, element)
        {
        }

        /// <summary>The full name of a per-user settings file: the user's application data folder, the company name, the folder, the file.</summary>
        /// <param name="folder">The sub-folder (e.g. "TagPicker").</param>
        /// <param name="fileName">The file name.</param>
        public static string ApplicationDataPath(string folder, string fileName)
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(Path.Combine(Path.Combine(appData, aaUtilities.GetCompanyName()), folder), fileName);
        }

        /// <summary>Returns the element when it lies under the root element of the document, else null.</summary>
        /// <param name="document">The document.</param>
        /// <param name="root">The element searched.</param>
        /// <param name="element">The element wanted.</param>
        public static XmlElement UnwrapElement(XmlDocument document, XmlElement root, XmlElement element)
        {
            for (XmlNode node = element; node != null; node = node.ParentNode)
            {
                if (node == root && element.OwnerDocument == document)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>Sets a boolean attribute ("true"/"false").</summary>
        public void AddNewAttribute(string name, bool value)
        {
            m_element.SetAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>Sets a text attribute.</summary>
        public void AddNewAttribute(string name, string value)
        {
            m_element.SetAttribute(name, value);
        }

        /// <summary>Adds a child element and returns it.</summary>
        /// <param name="name">The child's name.</param>
        public XmlElement AddChild(string name)
        {
            XmlElement child = m_document.CreateElement(name);
            m_element.AppendChild(child);
            return child;
        }

        /// <summary>Reads a boolean attribute into value; value stays as it was when the attribute is missing.</summary>
        public void BoolAttribute(string name, ref bool value)
        {
            if (m_element.HasAttribute(name))
            {
                value = XmlConvert.ToBoolean(m_element.GetAttribute(name));
            }
        }

        /// <summary>Finishes the element: appends it under the document's root when it is not yet in the document.</summary>
        public void Wrap()
        {
            if (m_element.ParentNode == null && m_document.DocumentElement != null && m_document.DocumentElement != m_element)
            {
                m_document.DocumentElement.AppendChild(m_element);
            }
        }

        /// <summary>Ends the work on the element.</summary>
        public void Dispose()
        {
        }
    }
}
