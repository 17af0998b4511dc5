using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Reads the parts of a GraphML <c>key</c> definition.
  /// </summary>
  public static class KeyDefinitionHelper
  {
    /// <summary>The <c>default</c> element of the key definition, or <c>null</c> if it has none.</summary>
    [CanBeNull]
    public static XElement FindDefaultElement([NotNull] XElement keyDefinition, [NotNull] IParseContext context)
    {
      return keyDefinition.Element(keyDefinition.Name.Namespace + "default");
    }
  }
}
