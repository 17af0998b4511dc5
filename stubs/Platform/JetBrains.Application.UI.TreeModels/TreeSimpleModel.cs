// Stand-in for the platform's tree model of values: each value is a node, put under the node of its parent value (under
// none: a root); removing a value removes its node with its children; an update tells the views to show it again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.TreeModels
{
  public class TreeSimpleModel : TreeModel
  {
    private readonly Dictionary<object, TreeModelNode> myNodes = new Dictionary<object, TreeModelNode>();
    private readonly List<TreeModelNode> myRoots = new List<TreeModelNode>();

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
      (parent?.Children ?? myRoots).Add(node);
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
