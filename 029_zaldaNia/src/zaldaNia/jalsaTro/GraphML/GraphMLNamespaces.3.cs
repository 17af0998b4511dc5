/*
 * Gathers the fixed strings of the GraphML format, namely namespace URIs with their prefixes, key
 * names, and element and attribute names, and declares a provider that returns a parse handler for
 * a key/value type pair, or null. Every value is a compile-time const, so C# copies it into each
 * calling assembly; changing a public value only reaches other assemblies when they are rebuilt.
 * Changing any string also changes what is written to and expected from GraphML files.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// The XML namespaces used in GraphML.
  /// </summary>
  public static class GraphMLNamespaces
  {
    /// <summary>
    /// Each namespace that has a fixed prefix is followed by its prefix constant; keep the two
    /// members of each pair in step.
    /// </summary>
    public const string JalsatroCommonNS = "http://www.zaldania.com/xml/jalsatro-common/2.0";
    public const string JalsatroCommonPrefix = "y";
    public const string JalsatroCommonMarkupNS = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";
    public const string JalsatroCommonMarkupPrefix = "x";
    public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
    public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
    public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
    public const string PresentationOptionsPrefix = "PresentationOptions";
    /// <summary>
    /// This is the namespace that XML reserves for xmlns declaration attributes. It is internal, so
    /// only this assembly refers to it.
    /// </summary>
    internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
    /// <summary>
    /// This value locates a schema document; it is not a namespace used on elements.
    /// </summary>
    public const string JalsatroSchemaLocation = "http://www.zaldania.com/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
  }

  /// <summary>
  /// The names of the GraphML keys.
  /// </summary>
  public static class GraphMLKeyNames
  {
    public const string NodeGeometryKeyName = "NodeGeometry";
    public const string NodeStyleKeyName = "NodeStyle";
    public const string GraphSettingsKeyName = "GraphSettings";
    /// <summary>
    /// The written key is the value UserTags, not the member name. Renaming the member is harmless,
    /// but changing the string breaks reading files written earlier.
    /// </summary>
    public const string ItemTagKeyName = "UserTags";
    public const string NodeLabelsKeyName = "NodeLabels";
    public const string EdgeStyleKeyName = "EdgeStyle";
    public const string PortStyleKeyName = "PortStyle";
    public const string EdgeLabelsKeyName = "EdgeLabels";
    public const string EdgeGeometryKeyName = "EdgeGeometry";
    public const string EdgeReferenceKeyName = "EdgeReference";
    /// <summary>
    /// The value ends in Parameter, unlike the member name, and it is the value that appears in
    /// files.
    /// </summary>
    public const string PortLocationKeyName = "PortLocationParameter";
  }

  /// <summary>
  /// Provides deserializers.
  /// </summary>
  public interface IDeserializerProvider
  {
    /// <summary>
    /// Returns the deserializer for the given arguments.
    /// </summary>
    [CanBeNull]
    IParseHandler GetDeserializer<TKey, TValue>([NotNull] DeserializeArgs args);
  }

  /// <summary>
  /// The element and attribute names of GraphML.
  /// </summary>
  public static class GraphMLNames
  {
    /// <summary>
    /// XML names are case-sensitive, so these must match the document text exactly.
    /// </summary>
    internal const string GraphMLElement = "graphml";
    internal const string GraphElement = "graph";
    internal const string EdgeElement = "edge";
    internal const string NodeElement = "node";
    internal const string PortElement = "port";
    internal const string KeyElement = "key";
    internal const string DataElement = "data";
    internal const string KeyMetadataElement = "KeyMetadata";
    public const string DescriptionElementName = "desc";
    public const string DefaultElementName = "default";
    internal const string IdAttributeName = "id";
    public const string SourceAttributeName = "source";
    public const string TargetAttributeName = "target";
    public const string SourcePortAttributeName = "sourceport";
    public const string TargetPortAttributeName = "targetport";
    /// <summary>
    /// DirectedValue and DirectedDefaultValue hold the same string, so both compare equal against
    /// an edgedefault value of directed.
    /// </summary>
    internal const string DirectedValue = "directed";
    internal const string UndirectedValue = "undirected";
    internal const string DirectedDefaultValue = "directed";
    internal const string EdgeDefaultAttributeName = "edgedefault";
    internal const string NameAttributeName = "name";
    /// <summary>
    /// These are the attr.* attributes of a key element.
    /// </summary>
    public const string AttrTypeAttributeName = "attr.type";
    public const string AttrNameAttributeName = "attr.name";
    public const string AttrUriAttributeName = "attr.uri";
    /// <summary>
    /// The key scope attribute is literally named for.
    /// </summary>
    public const string KeyScopeAttributeName = "for";
  }
}
