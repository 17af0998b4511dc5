using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// Deserializes an object from XML.
  /// </summary>
  public interface IDeserializer {
    /// <summary>
    /// Turns the XML node into an object.
    /// </summary>
    object Deserialize(IParseContext context, XObject node);
  }
}
