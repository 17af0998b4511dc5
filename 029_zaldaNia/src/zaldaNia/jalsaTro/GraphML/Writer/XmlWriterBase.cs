using System.Collections.Generic;
using System.Xml;
using zaldaNia.Support.Annotations;
using System;
using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
/// <summary>
/// Abstract base class for (pull) XmlWriters in order to avoid platform differences.
/// </summary>
public abstract class XmlWriterBase : IGraphMLWriter
{
	/// <summary>
	/// Maps namespace to prefixes.
	/// </summary>
	private INamespaceManager namespaceManager;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.XmlWriterBase"/> class.
	/// </summary>
	protected XmlWriterBase()
	{
	}

	/// <summary>
	/// When overridden in a derived class, writes the XML declaration with the version "1.0".
	/// </summary>
	public abstract IGraphMLWriter WriteStartDocument();

	/// <summary>
	/// When overridden in a derived class, flushes whatever is in the buffer to the underlying streams and also flushes the underlying stream.
	/// </summary>
	public abstract void Flush();

	/// <summary>
	/// When overridden in a derived class, writes the given text content.
	/// </summary>
	/// <param name="s">Text to write.</param>
	public abstract IGraphMLWriter WriteString(string s);

	/// <summary>
	/// When overridden in a derived class, writes out a comment &lt;!--...--&gt; containing the specified text.
	/// </summary>
	/// <param name="comment">Text to place inside the comment.</param>
	public abstract IGraphMLWriter WriteComment(string comment);

	/// <summary>
	/// When overridden in a derived class, closes any open elements or attributes and puts the writer back in the Start state.
	/// </summary>
	public abstract void WriteEndDocument();

	/// <summary>
	/// When overridden in a derived class, writes the start of an element with the specified namespace and tag name.
	/// </summary>
	/// <param name="prefix">The namespace prefix with which to associate the tag name.</param>
	/// <param name="localName">Local name of the element.</param>
	/// <param name="namespace">Namespace that the <code>localName</code> is associated with.</param>
	protected abstract void WriteStartElementCore(string prefix, string localName, string @namespace);

	/// <summary>
	/// When overridden in a derived class, writes the start of an element with the specified namespace and tag name.
	/// </summary>
	/// <param name="localName">Local name of the element.</param>
	/// <param name="namespace">Namespace that the <code>localName</code> is associated with.</param>
	protected abstract void WriteStartElementCore(string localName, string @namespace);

	/// <summary>
	/// When overridden in a derived class, writes an attribute.
	/// </summary>
	/// <param name="prefix">The namespace prefix to associate with the attribute.</param>
	/// <param name="localName">The local name of the attribute.</param>
	/// <param name="namespace">The namespace that the <code>localName</code> is associated with.</param>
	/// <param name="value">The value of the attribute.</param>
	protected abstract void WriteAttributeCore(string prefix, string localName, string @namespace, string value);

	/// <summary>
	/// Writes an XML document <see cref="T:System.Xml.Linq.XDocument"/> without XML declaration.
	/// </summary>
	/// <param name="fragment">The XML document to write.</param>
	public abstract IGraphMLWriter WriteFragment(XDocument fragment);

	/// <summary>
	/// Writes the <code>XmlProcessingInstruction</code>.
	/// </summary>
	/// <param name="target">Target of the processing instruction, as defined by https://www.w3.org/TR/1999/REC-xml-names-19990114/#NT-NCName.</param>
	/// <param name="data">Text to include in the processing instruction.</param>
	public abstract IGraphMLWriter WriteProcessingInstruction(string target, string data);

	/// <summary>
	/// Writes the text encompassed by the <code><![CDATA[ ]]]]></code> block.
	/// </summary>
	/// <param name="content">Text to be included in the <code><![CDATA[ ]]]]></code> block.</param>
	public abstract IGraphMLWriter WriteCData(string content);

	/// <summary>
	/// Closes one element.
	/// </summary>
	protected abstract void WriteEndElementCore();

	/// <summary>
	/// Create a default implementation for <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.INamespaceManager"/>.
	/// Overrides have the ability to provide other concrete implementations.
	/// </summary>
	[NotNull]
	protected virtual INamespaceManager CreateNamespaceManager()
	{
		return new NamespaceScopeManager(this);
	}

	/// <summary>
	/// Return the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.INamespaceManager"/>.
	/// </summary>
	public INamespaceManager NamespaceManager
	{
		get
		{
			if (namespaceManager == null)
			{
				namespaceManager = CreateNamespaceManager();
			}
			return namespaceManager;
		}
	}

	/// <summary>
	/// Writes the start of an element with the specified prefix, local name, and namespace.
	/// </summary>
	public virtual IGraphMLWriter WriteStartElement(string prefix, string s, string ns)
	{
		// Each start element pushes a scope, which WriteEndElement pops. Starts and ends must stay
		// balanced, or mappings leak into sibling elements.
		INamespaceManager manager = NamespaceManager;
		manager.PushScope();
		WriteStartElementCore(prefix, s, ns);
		// Registration happens after the element is started, so any xmlns attribute written by the
		// manager lands on this element. The reserved "xml" prefix and unprefixed names are never
		// registered.
		if (ns != null && prefix != "xml" && prefix != null && manager.GetPrefixOfNamespace(ns) != prefix)
		{
			manager.RegisterNamespace(ns, prefix);
		}
		return this;
	}

	/// <summary>
	/// Writes the start of an element with the specified name and namespace.
	/// </summary>
	public virtual IGraphMLWriter WriteStartElement(string localName, string ns)
	{
		INamespaceManager manager = NamespaceManager;
		manager.PushScope();
		WriteStartElementCore(localName, ns);
		return this;
	}

	/// <summary>
	/// Writes an attribute. 
	/// </summary>
	public virtual IGraphMLWriter WriteAttribute(string prefix, string localName, string ns, string value)
	{
		WriteAttributeCore(prefix, localName, ns, value);
		// The xmlns-prefixed declarations themselves are excluded to avoid registering the xmlns
		// namespace, which would recurse through RegisterNamespace.
		if (prefix != null && prefix != "xml" && ns != null && prefix != "xmlns")
		{
			INamespaceManager manager = NamespaceManager;
			if (manager.GetPrefixOfNamespace(ns) != prefix)
			{
				manager.RegisterNamespace(ns, prefix);
			}
		}

		return this;
	}

	/// <summary>
	/// Closes one element and pops the corresponding namespace scope.
	/// </summary>
	public virtual IGraphMLWriter WriteEndElement()
	{
		// Element output is closed before the scope is popped, so the mappings stay visible until
		// the end tag is written.
		WriteEndElementCore();
		INamespaceManager manager = NamespaceManager;
		manager.PopScope();
		return this;
	}

	/// <summary>
	/// Default implementation using <see cref="T:System.Xml.XmlNamespaceManager"/> as backup.
	/// </summary>
	private sealed class NamespaceScopeManager : INamespaceManager
	{
		/// <summary>
		/// Maps namespace to prefixes.
		/// </summary>
		private readonly XmlNamespaceManager namespaceManager;

		/// <summary>
		/// The writer.
		/// </summary>
		private readonly IGraphMLWriter writer;

		/// <summary>
		/// Contains <code>namespace</code> to <code>prefix</code> mapping.
		/// </summary>
		private readonly IDictionary<string, string> prefixByNamespace = new Dictionary<string, string>();

		/// <summary>
		/// Keeps track of whether a prefix is already in scope of another namespace.
		/// </summary>
		private readonly IDictionary<string, bool> prefixInUse = new Dictionary<string, bool>();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.GraphML.Writer.XmlWriterBase.NamespaceScopeManager"/> class.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public NamespaceScopeManager(IGraphMLWriter writer)
		{
			namespaceManager = new XmlNamespaceManager(new NameTable());
			this.writer = writer;
		}

		/// <summary>
		/// Returns the prefix that is mapped to the given namespace.
		/// </summary>
		/// <param name="ns">The namespace.</param>
		/// <returns></returns>
		public string GetPrefixOfNamespace(string ns)
		{
			return namespaceManager.LookupPrefix(ns);
		}

		/// <summary>
		/// Returns the namespace that is mapped to the given prefix.
		/// </summary>
		/// <param name="prefix">The prefix.</param>
		/// <returns></returns>
		public string GetNamespaceOfPrefix(string prefix)
		{
			return namespaceManager.LookupNamespace(prefix);
		}

		/// <summary>
		/// Returns the prefix of the given <code>ns</code> or generates an unused one.
		/// </summary>
		/// <param name="ns">The namespace.</param>
		/// <returns></returns>
		public string GetOrCreatePrefix(string ns)
		{
			// A null or empty prefix counts as unmapped, so a default-namespace mapping still gets
			// a generated prefix.
			string prefix = GetPrefixOfNamespace(ns);
			if (string.IsNullOrEmpty(prefix))
			{
				// no, start at "0"
				int index = 0;
				string candidate;
				// Candidates go x0, x1, and so on. The first prefix without a namespace in the
				// current scopes is returned but not registered. The caller must register it, or
				// the next call returns the same candidate.
				while (index < 32767)
				{
					candidate = "x" + index;
					if (string.IsNullOrEmpty(GetNamespaceOfPrefix(candidate)))
					{
						// found a new (unique) x[n] prefix
						return candidate;
					}
					index++;
				}
				throw new InvalidOperationException("Unable to create unique mapping for namespace " + ns);
			}
			// we have a registered prefix already
			return prefix;
		}

		/// <summary>
		/// Adds a prefix for a given <code>nsURI</code> and writes the namespace declaration.
		/// </summary>
		/// <param name="nsURI">The namespace's URI.</param>
		/// <param name="prefix">The prefix.</param>
		public void RegisterNamespace(string nsURI, [NotNull]string prefix)
		{
			// prefixInUse tracking only marks a prefix in use on its second registration for a new
			// namespace. This bookkeeping does not affect what is written.
			if (prefix != "xmlns" && prefix != "xml")
			{
				if (prefixInUse.ContainsKey(prefix))
				{
					bool inUse;
					prefixInUse.TryGetValue(prefix, out inUse);
					if (!inUse && !string.IsNullOrEmpty(nsURI) && !prefixByNamespace.ContainsKey(nsURI))
					{
						prefixByNamespace[nsURI] = prefix;
						prefixInUse[prefix] = true;
					}
				}
				else if (!string.IsNullOrEmpty(nsURI) && !prefixByNamespace.ContainsKey(nsURI))
				{
					prefixInUse[prefix] = false;
				}
			}
			// A declaration is written only when the prefix differs from the current lookup, which
			// avoids duplicate xmlns attributes within one scope.
			if (GetPrefixOfNamespace(nsURI) != prefix)
			{
				if (string.IsNullOrEmpty(prefix))
				{
					// An empty prefix becomes a default namespace declaration, xmlns="uri".
					WriterExtensions.WriteAttribute(writer, "xmlns", nsURI);
				}
				else
				{
					writer.WriteAttribute("xmlns", prefix, "http://www.w3.org/2000/xmlns/", nsURI);
				}
				if (nsURI != null)
				{
					XmlNamespaceManager manager = namespaceManager;
					// XmlNamespaceManager uses the empty string for the default namespace, so null
					// is normalized first.
					string mappedPrefix = string.IsNullOrEmpty(prefix) ? string.Empty : prefix;
					manager.AddNamespace(mappedPrefix, nsURI);
				}
			}
		}

		/// <summary>
		/// Adds a prefix for a given <code>nsURI</code>.
		/// </summary>
		/// <param name="nsURI">The namespace's URI.</param>
		/// <param name="prefix">The prefix.</param>
		public void DeclareNamespace(string nsURI, string prefix)
		{
			// This only records the mapping in the current scope and writes no declaration.
			namespaceManager.AddNamespace(prefix, nsURI);
		}

		/// <summary>
		/// Pushes a new scope on the stack.
		/// </summary>
		public void PushScope()
		{
			namespaceManager.PushScope();
		}

		/// <summary>
		/// Pops the latest scope from the stack.
		/// </summary>
		public void PopScope()
		{
			namespaceManager.PopScope();
		}

		/// <summary>
		/// Returns the namespace to prefix mapping.
		/// </summary>
		public IDictionary<string, string> GlobalNamespaces
		{
			get
			{
				return prefixByNamespace;
			}
		}
	}
}
}
