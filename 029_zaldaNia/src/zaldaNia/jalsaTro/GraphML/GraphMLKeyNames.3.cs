/*
 * Holds the names of the data keys for node, edge and port geometry and styles, labels, item tags,
 * graph settings, edge references and port locations in a graph file.
 */
namespace zaldaNia.jalsaTro.GraphML {

  /// <summary>
  /// Names of the data keys used in graph files.
  /// </summary>
  public static class GraphMLKeyNames {
    public const string NodeGeometryKeyName = "NodeGeometry";
    public const string NodeStyleKeyName = "NodeStyle";
    public const string GraphSettingsKeyName = "GraphSettings";
    /// <summary>
    /// The constant's name and its text differ: ItemTagKeyName holds UserTags.
    /// </summary>
    public const string ItemTagKeyName = "UserTags";
    public const string NodeLabelsKeyName = "NodeLabels";
    public const string EdgeStyleKeyName = "EdgeStyle";
    public const string PortStyleKeyName = "PortStyle";
    public const string EdgeLabelsKeyName = "EdgeLabels";
    public const string EdgeGeometryKeyName = "EdgeGeometry";
    public const string EdgeReferenceKeyName = "EdgeReference";
    public const string PortLocationKeyName = "PortLocationParameter";
  }
}
