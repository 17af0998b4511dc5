/*
 * Decorates another writer so that the first element written through it becomes the keyed value's
 * element. A depth counter, raised by each start element and lowered by each end element,
 * identifies that outermost element. At its start a text key is emitted as an attribute, and just
 * before its end a non-text key is serialized as a child element. Every other call is forwarded
 * unchanged.
 */
using System;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Writes the value of a keyed entry (<see cref="ReferenceEntryData"/>) through another writer
  /// and marks the value's element with its key: an <c>x:Key</c> attribute for a key that is
  /// text, otherwise an <c>x:Key</c> element holding the serialized key as its last child.
  /// </summary>
  public sealed class DataValueWriter : IGraphMLWriter
  {
    private const string MarkupNamespace = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";
    private readonly IGraphMLWriter inner;
    private readonly string textKey;
    /// <summary>
    /// keyType, key and context are set only by the second constructor. With a text key they stay
    /// null, and WriteKeyElement is never reached.
    /// </summary>
    private readonly Type keyType;
    private readonly object key;
    private readonly IWriteContext context;
    private int depth;

    public DataValueWriter([NotNull] IGraphMLWriter inner, [NotNull] string key)
    {
      this.inner = inner;
      textKey = key;
    }

    public DataValueWriter([NotNull] IGraphMLWriter inner, [NotNull] Type keyType, [NotNull] object key, [NotNull] IWriteContext context)
    {
      this.inner = inner;
      this.keyType = keyType;
      this.key = key;
      this.context = context;
    }

    private void WriteKeyAttribute()
    {
      if (textKey != null)
      {
        inner.WriteAttribute(Prefix(), "Key", MarkupNamespace, textKey);
      }
    }

    private void WriteKeyElement()
    {
      inner.WriteStartElement(Prefix(), "Key", MarkupNamespace);
      // The key is serialized through the inner writer rather than this wrapper, so its elements
      // leave depth untouched and get no key of their own.
      var keyContext = new ChildWriteContext(context);
      keyContext.Writer = inner;
      GraphMLWriterExtensions.Serialize(keyContext, key, keyType);
      inner.WriteEndElement();
    }

    private string Prefix()
    {
      string prefix = inner.NamespaceManager.GetPrefixOfNamespace(MarkupNamespace);
      // Falls back to the prefix x when no prefix is declared for the markup namespace (null or
      // empty).
      return string.IsNullOrEmpty(prefix) ? "x" : prefix;
    }

    public IGraphMLWriter WriteStartElement(string prefix, string localName, string ns)
    {
      inner.WriteStartElement(prefix, localName, ns);
      // Attributes must directly follow their start tag, so the key attribute is written only
      // here, right after the outermost start element.
      if (depth++ == 0) WriteKeyAttribute();
      return this;
    }

    public IGraphMLWriter WriteStartElement(string localName, string ns)
    {
      inner.WriteStartElement(localName, ns);
      if (depth++ == 0) WriteKeyAttribute();
      return this;
    }

    public IGraphMLWriter WriteComment(string comment) { inner.WriteComment(comment); return this; }
    public void WriteEndDocument() { inner.WriteEndDocument(); }
    public IGraphMLWriter WriteAttribute(string prefix, string localName, string ns, string value) { inner.WriteAttribute(prefix, localName, ns, value); return this; }
    public IGraphMLWriter WriteFragment(XDocument fragment) { inner.WriteFragment(fragment); return this; }
    public IGraphMLWriter WriteProcessingInstruction(string target, string data) { inner.WriteProcessingInstruction(target, data); return this; }
    public IGraphMLWriter WriteCData(string content) { inner.WriteCData(content); return this; }
    public IGraphMLWriter WriteEndElement()
    {
      // a key that is no text closes the value's element as its last child
      if (--depth == 0 && textKey == null) WriteKeyElement();
      inner.WriteEndElement();
      return this;
    }
    public IGraphMLWriter WriteStartDocument() { inner.WriteStartDocument(); return this; }
    public void Flush() { inner.Flush(); }
    public INamespaceManager NamespaceManager { get { return inner.NamespaceManager; } }
    public IGraphMLWriter WriteString(string s) { inner.WriteString(s); return this; }
  }
}
