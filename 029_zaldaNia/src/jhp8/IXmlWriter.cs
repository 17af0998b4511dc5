/*
 * Fluent XML writer: all methods except Flush and WriteEndDocument return the writer so calls can
 * be chained. WriteStartElement comes with and without a prefix, and prefix and namespace may be
 * null.
 */
using System.Xml.Linq;

namespace jhp8
{
	public interface IXmlWriter
	{
		[Lh03]
		IXmlWriter WriteComment([Lh03] string comment);

		void Flush();

		[Lh03]
		IXmlWriter WriteStartElement([CanBeNull] string prefix, [Lh03] string localName, [CanBeNull] string ns);

		[Lh03]
		IXmlWriter WriteStartElement([Lh03] string localName, [CanBeNull] string ns);

		[Lh03]
		IXmlWriter WriteAttribute([CanBeNull] string prefix, [Lh03] string localName, [CanBeNull] string ns, [Lh03] string value);

		[Lh03]
		IXmlWriter WriteDocumentFragment([Lh03] XDocument fragment);

		[Lh03]
		IXmlWriter WriteProcessingInstruction([Lh03] string target, [Lh03] string data);

		[Lh03]
		IXmlWriter WriteCData([Lh03] string content);

		[Lh03]
		IXmlWriter WriteStartDocument();

		[Lh03]
		IXmlWriter WriteEndElement();

		void WriteEndDocument();

		[Lh03]
		IXmlWriter WriteString([Lh03] string s);
	}
}
