// Stand-in for the platform's model of a tree that a tree browser shows: its root nodes (in no particular order too).
using System.Collections.Generic;

namespace JetBrains.Application.UI.TreeModels
{
  public abstract class TreeModel
  {
    public abstract IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots { get; }

    /// <summary>The root nodes, in no particular order.</summary>
    /// <summary>Every node of the model, each before its children.</summary>
    public IEnumerable<TreeModelNode> GetDescendants() =>
      System.Linq.Enumerable.SelectMany(RootsUnsorted, root => root.GetSelfAndDescendants());

    /// <summary>Every node of the model, each before its children (as GetDescendants).</summary>
    public IEnumerable<TreeModelNode> Enumerate() => GetDescendants();

    public virtual IEnumerable<TreeModelNode> RootsUnsorted => System.Linq.Enumerable.OfType<TreeModelNode>(Roots);

    /// <summary>The nodes of the value, found through the model's nodes.</summary>
    public virtual IList<TreeModelNode> GetNodes(object value) => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(
      System.Linq.Enumerable.SelectMany(RootsUnsorted, root => root.GetSelfAndDescendants()), node => Equals(node.DataValue, value)));
  }
}
