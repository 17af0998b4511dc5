/*
 * Writes XML output through a fluent interface in which most methods return the writer, so calls
 * can be chained. It also exposes a namespace manager for prefixes.
 */
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// Writes XML output.
  /// </summary>
  public interface IXmlWriter {
    [NotNull]
    IXmlWriter WriteComment([NotNull] string comment);

    /// <summary>
    /// Returns void, so it ends a call chain.
    /// </summary>
    void WriteEndDocument();

    [NotNull]
    IXmlWriter WriteStartElement([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns);

    /// <summary>
    /// Overload without a prefix; the namespace may be null.
    /// </summary>
    [NotNull]
    IXmlWriter WriteStartElement([NotNull] string localName, [CanBeNull] string ns);

    [NotNull]
    IXmlWriter WriteAttribute([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns, [NotNull] string value);

    [NotNull]
    IXmlWriter WriteFragment([NotNull] XDocument fragment);

    [NotNull]
    IXmlWriter WriteProcessingInstruction([NotNull] string target, [NotNull] string data);

    [NotNull]
    IXmlWriter WriteCData([NotNull] string content);

    [NotNull]
    IXmlWriter WriteEndElement();

    /// <summary>
    /// Unlike the other chaining methods, this one is not marked as never returning null.
    /// </summary>
    IXmlWriter WriteStartDocument();

    void Flush();

    [NotNull]
    INamespaceManager NamespaceManager { get; }

    [NotNull]
    IXmlWriter WriteString([NotNull] string s);
  }
}
