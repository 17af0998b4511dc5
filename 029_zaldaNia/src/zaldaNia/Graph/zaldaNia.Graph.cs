using System.Windows;
using zaldaNia.Annotations;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Geometry;

namespace zaldaNia.Graph
{
  /// <summary>
  ///   Typed collection of flags that denote what part of the graph was hit.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [System.Flags]
  public enum GraphItemTypes
  {
    /// <summary>Denotes a node.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Node = 1,
    /// <summary>Denotes an edge.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Edge = 2,
    /// <summary>Denotes a node's label.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    NodeLabel = 4,
    /// <summary>Denotes an edge's label.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    EdgeLabel = 8,
    /// <summary>Denotes a port.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Port = 16,
    /// <summary>denotes a port's label.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    PortLabel = 32,
    /// <summary>Denotes any label.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Label = NodeLabel | EdgeLabel | PortLabel,
    /// <summary>Denotes any label owner (nodes, edges and ports).</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    LabelOwner = Node | Edge | Port,
    /// <summary>Denotes the edge's bends.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Bend = 64,
    /// <summary>
    ///   Denotes all items.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    All = NodeLabel | Edge | Node | Port | PortLabel | EdgeLabel | Bend,
    /// <summary>Denotes no part of the graph.</summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None = 0,
  }

  /// <summary>
  ///   A node in a graph.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public interface INode : IPortOwner, IModelItem, ILabelOwner, ILookup, ITagOwner
  {
    /// <summary>
    /// Returns the layout of the item.
    /// </summary>
    [NotNull]
    IRectangle Layout { get; }

    /// <summary>
    /// Gets the style that is associated with this node.
    /// </summary>
    [NotNull]
    INodeStyle Style { get; }
  }

  /// <summary>
  ///   Enumeration of flags for table stripes.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [System.Flags]
  public enum StripeTypes
  {
    /// <summary>
    ///   Specifies a row.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Row = 1,
    /// <summary>
    ///   Specifies a column.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Column = 2,
    /// <summary>
    ///   Specifies rows and columns.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    All = Row | Column,
    /// <summary>
    ///   Specifies no stripe.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None = 0x0
  }
}
