/*
 * Holds the element names, attribute names and attribute values of the graph file format. Internal
 * constants are visible only inside this assembly, and public ones are visible to outside callers
 * as well.
 */
namespace zaldaNia.jalsaTro.GraphML {

  /// <summary>
  /// Element and attribute names used in graph files.
  /// </summary>
  public static class GraphMLElementNames {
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
    /// Same text as DirectedEdgeDefaultValue, kept as a separate constant.
    /// </summary>
    internal const string DirectedValue = "directed";
    internal const string UndirectedValue = "undirected";
    internal const string DirectedEdgeDefaultValue = "directed";
    /// <summary>
    /// In GraphML, edgedefault takes either the directed or the undirected value.
    /// </summary>
    internal const string EdgeDefaultAttributeName = "edgedefault";
    internal const string NameAttributeName = "name";
    public const string AttrTypeAttributeName = "attr.type";
    public const string AttrNameAttributeName = "attr.name";
    public const string AttrUriAttributeName = "attr.uri";
    /// <summary>
    /// In GraphML, the for attribute of a key names the element kind the key applies to, such as
    /// node or edge.
    /// </summary>
    public const string KeyScopeAttributeName = "for";
  }
}
