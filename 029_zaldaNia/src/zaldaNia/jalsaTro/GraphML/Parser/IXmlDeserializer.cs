using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// Deserializes objects from XML.
  /// </summary>
  public interface IXmlDeserializer {
    /// <summary>Deserializes the given node.</summary>
    object Deserialize(IParseContext context, XObject node);
  }
}
