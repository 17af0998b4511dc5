namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The types of items in a graph.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  [System.Flags]
  public enum GraphItemTypes
  {
    /// <summary>
    /// Nodes.
    /// </summary>
    Node = 1,
    /// <summary>
    /// Edges.
    /// </summary>
    Edge = 2,
    /// <summary>
    /// Node labels.
    /// </summary>
    NodeLabel = 4,
    /// <summary>
    /// Edge labels.
    /// </summary>
    EdgeLabel = 8,
    /// <summary>
    /// Ports.
    /// </summary>
    Port = 16,
    /// <summary>
    /// All labels.
    /// </summary>
    Label = NodeLabel | EdgeLabel,
    /// <summary>
    /// Nodes and edges.
    /// </summary>
    LabeledItem = Node | Edge,
    /// <summary>
    /// Bends.
    /// </summary>
    Bend = 32,
    /// <summary>
    /// All items.
    /// </summary>
    All = Node | Edge | Label | Port | Bend,
    /// <summary>
    /// No items.
    /// </summary>
    None = 0,
  }
}
