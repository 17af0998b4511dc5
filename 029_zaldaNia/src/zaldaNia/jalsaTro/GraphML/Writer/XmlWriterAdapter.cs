using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
/// <summary>
/// Basic and default implementation of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter"/> using the <see cref="T:System.Xml.XmlWriter"/> provided in the .NET framework.
/// </summary>
public class XmlWriterAdapter : XmlWriterBase
{
	/// <summary>
	/// The XmlWriter.
	/// </summary>
	private readonly XmlWriter writer;

	///<summary>
	/// Whether <see cref="M:zaldaNia.jalsaTro.GraphML.Writer.XmlWriterAdapter.WriteStartDocument"/> has already been called.
	///</summary>
	private bool documentStarted;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.XmlWriterAdapter"/> class.
	/// </summary>
	/// <param name="os">The output stream.</param>
	/// <param name="enc">The writer's encoding.</param>
	public XmlWriterAdapter(Stream os, Encoding enc)
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = enc;
		writer = XmlWriter.Create(os, settings);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.XmlWriterAdapter"/> class.
	/// </summary>
	/// <param name="os">The textWriter.</param>
	public XmlWriterAdapter(TextWriter os)
	{
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		writer = XmlWriter.Create(os, settings);
	}

	#region XmlWriter

	/// <summary>
	/// Writes the XML declaration with the version "1.0" and the standalone attribute.
	/// </summary>
	public override IGraphMLWriter WriteStartDocument()
	{
		writer.WriteStartDocument();
		documentStarted = true;
		return this;
	}

	/// <summary>
	/// Flushes whatever is in the buffer to the underlying streams and also flushes the underlying stream.
	/// </summary>
	public override void Flush()
	{
		writer.Flush();
	}

	/// <summary>
	/// Writes the given text content.
	/// </summary>
	/// <param name="s">Text to write.</param>
	public override IGraphMLWriter WriteString(string s)
	{
		writer.WriteString(s);
		return this;
	}

	/// <summary>
	/// Writes out a comment &lt;!--...--&gt; containing the specified text.
	/// </summary>
	/// <param name="comment">Text to place inside the comment.</param>
	public override IGraphMLWriter WriteComment(string comment)
	{
		writer.WriteComment(comment);
		return this;
	}

	/// <summary>
	/// Closes any open elements or attributes and puts the writer back in the Start state.
	/// </summary>
	public override void WriteEndDocument()
	{
		writer.WriteEndDocument();
		// Resetting the flag makes a later element start write another declaration.
		documentStarted = false;
	}

	/// <summary>
	/// Writes the start of an element with the specified prefix, local name, and namespace.
	/// </summary>
	protected override void WriteStartElementCore(string prefix, string localName, string ns)
	{
		// The first element written starts the document implicitly, so callers may skip
		// WriteStartDocument.
		if (!documentStarted)
		{
			WriteStartDocument();
			documentStarted = true;
		}
		writer.WriteStartElement(prefix, localName, ns);
	}

	/// <summary>
	/// Writes the start of an element with the specified name and namespace.
	/// </summary>
	protected override void WriteStartElementCore(string localName, string ns)
	{
		if (!documentStarted)
		{
			WriteStartDocument();
			documentStarted = true;
		}
		writer.WriteStartElement(localName, ns);
	}

	/// <summary>
	/// Writes an attribute. 
	/// </summary>
	protected override void WriteAttributeCore(string prefix, string localName, string ns, string value)
	{
		writer.WriteAttributeString(prefix, localName, ns, value);
	}

	/// <summary>
	/// Closes one element.
	/// </summary>
	protected override void WriteEndElementCore()
	{
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes an XML document without XML declaration.
	/// </summary>
	/// <param name="fragment">The XML document to write.</param>
	public override IGraphMLWriter WriteFragment(XDocument fragment)
	{
		return WriteDocumentNodes(fragment, this);
	}

	/// <summary>
	/// Writes an XML document without XML declaration.
	/// </summary>
	/// <param name="document">The XML document to write.</param>
	/// <param name="target">The writer.</param>
	internal static IGraphMLWriter WriteDocumentNodes(XDocument document, IGraphMLWriter target)
	{
		foreach (XObject node in XmlNodeHelper.GetTopLevelNodes(document))
		{
			WriteNode(target, node);
		}
		return target;
	}

	/// <summary>
	/// Writes the <code>XmlProcessingInstruction</code>.
	/// </summary>
	/// <param name="target">Target of the processing instruction, as defined by https://www.w3.org/TR/1999/REC-xml-names-19990114/#NT-NCName.</param>
	/// <param name="data">Text to include in the processing instruction.</param>
	public override IGraphMLWriter WriteProcessingInstruction(string target, string data)
	{
		writer.WriteProcessingInstruction(target, data);
		return this;
	}

	/// <summary>
	/// Writes the text encompassed by the <code><![CDATA[ ]]]]></code> block.
	/// </summary>
	/// <param name="content">Text to be included in the <code><![CDATA[ ]]]]></code> block.</param>
	public override IGraphMLWriter WriteCData(string content)
	{
		writer.WriteCData(content);
		return this;
	}

	#endregion

	/// <summary>
	/// Writes a single XML node with its content.
	/// </summary>
	/// <param name="target">The writer.</param>
	/// <param name="node">The node to write.</param>
	internal static void WriteNode(IGraphMLWriter target, XObject node)
	{
		XmlNodeType nodeType = node.NodeType;
		// Every node, including text and attributes, gets its own scope. Mappings registered for
		// an element therefore end at its PopScope.
		target.NamespaceManager.PushScope();
		string namespaceName;
		string prefix;
		string localName;
		switch (nodeType)
		{
			case XmlNodeType.Text:
				XText text;
				text = (XText)node;
				target.WriteString(text.Value);
				break;
			// This branch expects the node to be an XDocument. The cast throws for any other
			// XObject reporting this node type.
			case XmlNodeType.DocumentFragment:
				// use existing api
				target.WriteFragment((XDocument)node);
				break;
			case XmlNodeType.Element:
				XElement element = node as XElement;
				namespaceName = XmlNodeHelper.GetNamespaceName(element);
				prefix = XmlNodeHelper.GetPrefix(element);
				localName = XmlNodeHelper.GetLocalName(element);
				if (prefix != null)
				{
					target.WriteStartElement(prefix, localName, namespaceName);
				}
				else
				{
					target.WriteStartElement(localName, namespaceName);
				}
				// Namespace declarations are registered first, so child elements and attributes
				// below resolve their prefixes against them.
				foreach (XAttribute declaration in element.Attributes())
				{
					if ((XmlNodeHelper.GetLocalName(declaration) == "xmlns" && XmlNodeHelper.GetPrefix(declaration) == string.Empty)
						|| XmlNodeHelper.GetNamespaceName(declaration) == "http://www.w3.org/2000/xmlns/")
					{
						string declaredNamespace = declaration.Value;
						// An unprefixed "xmlns" declares the default namespace. "xmlns:p" declares
						// prefix p, which LINQ to XML exposes as the local name.
						if (XmlNodeHelper.GetPrefix(declaration) == string.Empty)
						{
							target.NamespaceManager.RegisterNamespace(declaredNamespace, XmlNodeHelper.GetPrefix(declaration));
						}
						else
						{
							target.NamespaceManager.RegisterNamespace(declaredNamespace, XmlNodeHelper.GetLocalName(declaration));
						}
					}
				}
				foreach (XAttribute elementAttribute in element.Attributes())
				{
					WriteNode(target, elementAttribute);
				}
				foreach (XNode child in XmlNodeHelper.GetChildNodes(element))
				{
					WriteNode(target, child);
				}
				target.WriteEndElement();
				break;
			case XmlNodeType.Comment:
				XComment comment;
				comment = (XComment)node;
				target.WriteComment(comment.Value);
				break;
			case XmlNodeType.ProcessingInstruction:
				XProcessingInstruction instruction;
				instruction = (XProcessingInstruction)node;
				target.WriteProcessingInstruction(instruction.Target, instruction.Data);
				break;
			case XmlNodeType.CDATA:
				XCData cdata;
				cdata = (XCData)node;
				target.WriteCData(cdata.Value);
				break;
			case XmlNodeType.Attribute:
				XAttribute attribute;
				attribute = (XAttribute)node;
				namespaceName = XmlNodeHelper.GetNamespaceName(attribute);
				prefix = XmlNodeHelper.GetPrefix(attribute);
				localName = XmlNodeHelper.GetLocalName(attribute);
				string value = attribute.Value;
				// Declaration attributes were already emitted through RegisterNamespace above.
				// Skipping them here keeps each declaration from appearing twice.
				if (!(localName == "xmlns" && prefix == string.Empty))
				{
					switch (namespaceName)
					{
						case "http://www.w3.org/2000/xmlns/":
							break;
						default:
							if (!string.IsNullOrEmpty(namespaceName))
							{
								target.WriteAttribute(prefix, localName, namespaceName, value);
							}
							else
							{
								// Attributes without a namespace are written unprefixed.
								WriterExtensions.WriteAttribute(target, localName, value);
							}
							break;
					}
				}
				break;
		}
		target.NamespaceManager.PopScope();
	}
}
}
