using System.Collections.Generic;

namespace zaldaNia.Graph
{
  /// <summary>
  /// Helper methods that classify model items by their <see cref="GraphItemTypes"/>.
  /// </summary>
  public static class GraphItemTypesExtensions
  {
    /// <summary>
    /// Returns the item type of the given item, or <see cref="GraphItemTypes.None"/> if it is of no known kind.
    /// </summary>
    public static GraphItemTypes GetItemType([CanBeNull] IModelItem item)
    {
      // The order matters for items that implement more than one interface: the first matching
      // kind wins, so a bend that is also a node counts as a bend.
      if (item is IBend)
      {
        return GraphItemTypes.Bend;
      }
      if (item is INode)
      {
        return GraphItemTypes.Node;
      }
      if (item is IPort)
      {
        return GraphItemTypes.Port;
      }
      if (item is IEdge)
      {
        return GraphItemTypes.Edge;
      }
      var label = item as ILabel;
      if (label != null)
      {
        if (label.Owner is INode)
        {
          return GraphItemTypes.NodeLabel;
        }
        if (label.Owner is IEdge)
        {
          return GraphItemTypes.EdgeLabel;
        }
        if (label.Owner is IPort)
        {
          return GraphItemTypes.PortLabel;
        }
        // A label with an unknown or null owner maps to the general Label flag.
        return GraphItemTypes.Label;
      }
      return GraphItemTypes.None;
    }

    /// <summary>
    /// Determines whether the type of the given item is contained in the given types.
    /// For a <see langword="null"/> item this is the case only if the types are <see cref="GraphItemTypes.None"/>.
    /// </summary>
    public static bool CheckItem(this GraphItemTypes types, [CanBeNull] IModelItem item)
    {
      if (item == null)
      {
        // A null item matches only an empty set, so any nonempty constraint reports false for it.
        return types == GraphItemTypes.None;
      }
      // Any shared bit is enough, so Label together with NodeLabel matches a node label only if
      // the two enums share bits.
      return (GetItemType(item) & types) != 0;
    }

    /// <summary>
    /// Determines whether the type of any of the given items is contained in the given types.
    /// </summary>
    public static bool CheckAny(this GraphItemTypes types, [NotNull] IEnumerable<IModelItem> items)
    {
      return (GetItemTypes(items) & types) != 0;
    }

    /// <summary>
    /// Determines whether the type of none of the given items is contained in the given types.
    /// </summary>
    public static bool CheckNone(this GraphItemTypes types, [NotNull] IEnumerable<IModelItem> items)
    {
      return (GetItemTypes(items) & types) == 0;
    }

    /// <summary>
    /// Returns the combined item types of the given items.
    /// </summary>
    public static GraphItemTypes GetItemTypes([NotNull] IEnumerable<IModelItem> items)
    {
      GraphItemTypes types = GraphItemTypes.None;
      foreach (IModelItem item in items)
      {
        types |= GetItemType(item);
        // Once every type bit is present no item can add more, so the loop stops early; for an
        // empty sequence the result is None.
        if (types == GraphItemTypes.All)
        {
          break;
        }
      }
      return types;
    }
  }
}
