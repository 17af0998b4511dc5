using System.Xml.Linq;

using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// Writes the XML of a GraphML document.
  /// </summary>
  public interface IGraphMLXmlWriter {
    /// <summary>Writes a comment.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteComment([NotNull] string comment);
    /// <summary>Ends the document.</summary>
    void WriteEndDocument();
    /// <summary>Starts an element.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteStartElement([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns);
    /// <summary>Starts an element.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteStartElement([NotNull] string localName, [CanBeNull] string ns);
    /// <summary>Writes an attribute.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteAttribute([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns, [NotNull] string value);
    /// <summary>Writes a document fragment.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteFragment([NotNull] XDocument fragment);
    /// <summary>Writes a processing instruction.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteProcessingInstruction([NotNull] string target, [NotNull] string data);
    /// <summary>Writes a CDATA section.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteCData([NotNull] string content);
    /// <summary>Ends the current element.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteEndElement();
    /// <summary>Starts the document.</summary>
    IGraphMLXmlWriter WriteStartDocument();
    /// <summary>Flushes the output.</summary>
    void Flush();
    /// <summary>Gets the namespace manager.</summary>
    [NotNull]
    INamespaceManager NamespaceManager { get; }
    /// <summary>Writes text.</summary>
    [NotNull]
    IGraphMLXmlWriter WriteString([NotNull] string s);
  }
}
