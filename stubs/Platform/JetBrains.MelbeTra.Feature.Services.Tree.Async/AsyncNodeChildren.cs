// Stand-in for the platform's children of an asynchronous live tree's node: the node's children as its model built them;
// evaluating them finds whether the node has any, without building them.
using System.Collections;
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public sealed class AsyncNodeChildren : IEnumerable<TreeModelNode>
  {
    private readonly NodeWithAsyncChildren myNode;
    private readonly AsyncLiveTreeModel myModel;

    internal AsyncNodeChildren(NodeWithAsyncChildren node, AsyncLiveTreeModel model)
    {
      myNode = node;
      myModel = model;
    }

    /// <summary>Whether the node has children, as last evaluated.</summary>
    public bool HasChildren { get; private set; }

    /// <summary>Finds whether the node has children.</summary>
    public void Evaluate() => HasChildren = myModel != null && myModel.CanHaveChildren(myNode);

    public int Count => ((TreeModelNode) myNode).Children.Count;

    public TreeModelNode this[int index] => ((TreeModelNode) myNode).Children[index];

    public IEnumerator<TreeModelNode> GetEnumerator() => ((TreeModelNode) myNode).Children.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
