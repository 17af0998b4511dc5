namespace zaldaNia.jalsaTro.GraphML {
  /// <summary>
  /// Names of the GraphML keys.
  /// </summary>
  public static class GraphMLKeyNames {
    /// <summary>The key name of the node geometry.</summary>
    public const string NodeGeometryKeyName = "NodeGeometry";
    /// <summary>The key name of the node style.</summary>
    public const string NodeStyleKeyName = "NodeStyle";
    /// <summary>The key name of the graph settings.</summary>
    public const string GraphSettingsKeyName = "GraphSettings";
    /// <summary>The key name of the item tags.</summary>
    public const string ItemTagKeyName = "UserTags";
    /// <summary>The key name of the node labels.</summary>
    public const string NodeLabelsKeyName = "NodeLabels";
    /// <summary>The key name of the edge style.</summary>
    public const string EdgeStyleKeyName = "EdgeStyle";
    /// <summary>The key name of the port style.</summary>
    public const string PortStyleKeyName = "PortStyle";
    /// <summary>The key name of the edge labels.</summary>
    public const string EdgeLabelsKeyName = "EdgeLabels";
    /// <summary>The key name of the edge geometry.</summary>
    public const string EdgeGeometryKeyName = "EdgeGeometry";
    /// <summary>The key name of the edge reference.</summary>
    public const string EdgeReferenceKeyName = "EdgeReference";
    /// <summary>The key name of the port location.</summary>
    public const string PortLocationKeyName = "PortLocationParameter";
  }
}
