namespace zaldaNia.jalsaTro.GraphML {
  /// <summary>
  /// Names of GraphML elements and attributes.
  /// </summary>
  public static class GraphMLElementNames {
    /// <summary>
    /// These element names are internal, unlike the public ones below, so only this assembly builds
    /// or matches the core GraphML structure with them.
    /// </summary>
    internal const string GraphMLElementName = "graphml";
    internal const string GraphElementName = "graph";
    internal const string EdgeElementName = "edge";
    internal const string NodeElementName = "node";
    internal const string PortElementName = "port";
    internal const string KeyElementName = "key";
    internal const string DataElementName = "data";
    internal const string KeyMetadataElementName = "KeyMetadata";
    /// <summary>The name of the description element.</summary>
    public const string DescriptionElementName = "desc";
    /// <summary>The name of the default element.</summary>
    public const string DefaultElementName = "default";
    /// <summary>
    /// Ids written here are the strings that the source, target, sourceport and targetport
    /// attributes later refer back to.
    /// </summary>
    internal const string IdAttributeName = "id";
    /// <summary>The name of the source attribute.</summary>
    public const string SourceAttributeName = "source";
    /// <summary>The name of the target attribute.</summary>
    public const string TargetAttributeName = "target";
    /// <summary>The name of the source port attribute.</summary>
    public const string SourcePortAttributeName = "sourceport";
    /// <summary>The name of the target port attribute.</summary>
    public const string TargetPortAttributeName = "targetport";
    internal const string DirectedAttributeName = "directed";
    /// <summary>
    /// Together with DirectedValueName, one of the two values checked against the directed and
    /// edgedefault attributes.
    /// </summary>
    internal const string UndirectedValueName = "undirected";
    /// <summary>
    /// The value equals DirectedAttributeName, so the same text serves as the attribute name and as
    /// one of its values; they are kept apart so each can change on its own.
    /// </summary>
    internal const string DirectedValueName = "directed";
    internal const string EdgeDefaultAttributeName = "edgedefault";
    /// <summary>
    /// Marked internal, while the attr.* names nearby are public.
    /// </summary>
    internal const string NameAttributeName = "name";
    /// <summary>The name of the attribute type attribute.</summary>
    public const string AttrTypeAttributeName = "attr.type";
    /// <summary>The name of the attribute name attribute.</summary>
    public const string AttrNameAttributeName = "attr.name";
    /// <summary>The name of the attribute uri attribute.</summary>
    public const string AttrUriAttributeName = "attr.uri";
    /// <summary>The name of the key scope attribute.</summary>
    public const string KeyScopeAttributeName = "for";
  }
}
