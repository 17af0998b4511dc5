using System;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Xml;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Provides an interface for XML serialization into the GraphML format.
    /// </summary>
    public interface IXmlWriter
    {
        /// <summary>
		/// Writes a comment.
		/// </summary>
		/// <param name="comment">the comment's text</param>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteComment([NotNull] string comment);
		
		/// <summary>
		/// Writes the document's end.
		/// </summary>
		/// <remarks>
		/// End the document with a closing tag and may perform cleanup tasks
		/// </remarks>
		
		void WriteEndDocument();
		
		/// <summary>
		/// Writes the start of an element.
		/// </summary>
		/// <param name="prefix">the name of the element's prefix</param>
		/// <param name="localName">the element's local name</param>
		/// <param name="ns">the element's namespace URI</param>
		/// <returns>this instance</returns>
        [NotNull]
        IXmlWriter WriteStartElement([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns);
        
        /// <summary>
		/// Writes the start of an element.
		/// </summary>
		/// <param name="localName">the element's local name</param>
		/// <param name="ns">the element's namespace URI</param>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteStartElement([NotNull] string localName, [CanBeNull] string ns);
		
		/// <summary>
		/// Writes a start element, the element's attribute and the element's content.
		/// </summary>
		/// <param name="prefix">the element's prefix</param>
		/// <param name="localName">the element's local name</param>
		/// <param name="ns">the element's namespace URI</param>
		/// <param name="value">the element's content and the attribute's value</param>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteElementString([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns, [NotNull] string value);
		
		/// <summary>
		/// Writes the XML fragment.
		/// </summary>
		/// <param name="fragment">the fragment to embed</param>
		[NotNull]
		IXmlWriter WriteFragment([NotNull] System.Xml.Linq.XDocument fragment);
		
		/// <summary>
		/// Write process instruction
		/// </summary>
		/// <param name="target">Type of the processing instruction.</param>
		/// <param name="data">The data.</param>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteProcessingInstruction([NotNull] string target, [NotNull] string data);
		
		/// <summary>
		/// Writes CDATA text for an element.
		/// </summary>
		/// <param name="content">The string to embed</param>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteCData([NotNull] string content);
		
		/// <summary>
		/// Closes the current element and goes back to the parent element.
		/// </summary>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteEndElement();

		/// <summary>
		/// Writes the start of the document.
		/// </summary>
		/// <returns>this instance</returns>
		IXmlWriter WriteStartDocument();

		/// <summary>
		/// Flushes the written content.
		/// </summary>
		void Flush();

		/// <summary>
		/// The namespace manager of this writer.
		/// </summary>
		[NotNull] INamespaceManager NamespaceManager { get; }

		/// <summary>
		/// Writes text content.
		/// </summary>
		/// <param name="s">the text to write</param>
		/// <returns>this instance</returns>
		[NotNull] IXmlWriter WriteString([NotNull] string s);
  }
}
