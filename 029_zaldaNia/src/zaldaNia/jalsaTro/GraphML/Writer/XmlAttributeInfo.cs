using System;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Captures local name, namespace uri and value of an xml attribute.
    /// </summary>
    public struct XmlAttributeInfo
    {
        /// <summary>
        /// The field names differ from the properties: prefix holds the local name and uri the
        /// namespace.
        /// </summary>
        private readonly String prefix;
        private readonly String uri;
        private readonly String value;

        /// <summary>
        /// Initializes a new attribute info object
        /// </summary>
        /// <param name="localName">Local name as string</param>
        /// <param name="xmlNamespace">Xml Namespace identifier</param>
        /// <param name="value">Attribute Value</param>
        public XmlAttributeInfo(string localName, string xmlNamespace, string value)
        {
            // No argument is checked here; null values are passed straight to the writer.
            this.prefix = localName;
            this.uri = xmlNamespace;
            this.value = value;
        }

        /// <summary>
        /// Gets the local name as string
        /// </summary>
        public String LocalName
        {
            get { return prefix; }
        }
        /// <summary>
        /// Gets the xml namespace identifier
        /// </summary>
        public String Namespace
        {
            get { return uri; }
        }

        /// <summary>
        /// Gets the value as string
        /// </summary>
        public String Value
        {
            get { return value; }
        }

    }
}
