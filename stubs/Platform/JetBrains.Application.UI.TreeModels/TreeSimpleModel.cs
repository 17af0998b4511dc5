// Stand-in for the platform's tree model of values: each value is a node, put under the node of its parent value (under
// none: a root), in the order of its comparer; values equal by its comparer of values are one; removing a value removes
// its node with its children; an update tells the views to show it again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.TreeModels
{
  public class TreeSimpleModel : TreeModel
  {
    private readonly Dictionary<object, TreeModelNode> myNodes;
    private readonly List<TreeModelNode> myRoots = new List<TreeModelNode>();

    public TreeSimpleModel() : this(null)
    {
    }

    /// <summary>A model whose values are told apart by the comparer.</summary>
    public TreeSimpleModel(IEqualityComparer<object> valueComparer)
    {
      myNodes = new Dictionary<object, TreeModelNode>(valueComparer ?? EqualityComparer<object>.Default);
    }

    /// <summary>The order of the children of a node (and of the roots) as they are put in; none: as they come.</summary>
    public IComparer<TreeModelNode> Comparer { get; set; }

    /// <summary>The node of the value, or of an equal one.</summary>
    public override IList<TreeModelNode> GetNodes(object value) =>
      value != null && myNodes.TryGetValue(value, out var node) ? new List<TreeModelNode> {node} : new List<TreeModelNode>();

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots => myRoots;

    /// <summary>Fires when the model asks its views to show it again.</summary>
    public event EventHandler Updated;

    public void Insert(object parentValue, object childValue)
    {
      TreeModelNode parent = null;
      if (parentValue != null && !myNodes.TryGetValue(parentValue, out parent))
        return;
      var node = new TreeModelNode(parent, childValue);
      myNodes[childValue] = node;
      var siblings = parent?.Children ?? myRoots;
      var index = siblings.Count;
      if (Comparer != null)
        while (index > 0 && Comparer.Compare(siblings[index - 1], node) > 0)
          index--;
      siblings.Insert(index, node);
    }

    public void Remove(object value)
    {
      if (!myNodes.TryGetValue(value, out var node))
        return;
      foreach (var child in node.Children.ToList())
        Remove(child.DataValue);
      myNodes.Remove(value);
      (node.Parent?.Children ?? myRoots).Remove(node);
    }

    public void Update() => Updated?.Invoke(this, EventArgs.Empty);
  }
}
