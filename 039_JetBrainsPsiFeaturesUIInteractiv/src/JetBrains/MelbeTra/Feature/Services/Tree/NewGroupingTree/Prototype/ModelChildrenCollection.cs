using System;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The children of each node of the stored model, made for a node when it is first asked for.</summary>
  public class ModelChildrenCollection
  {
    private readonly Func<NodeId, NodeChildrenCollection> myCreate;
    private readonly Dictionary<NodeId, NodeChildrenCollection> myChildren = new Dictionary<NodeId, NodeChildrenCollection>();

    public ModelChildrenCollection(Func<NodeId, NodeChildrenCollection> create)
    {
      myCreate = create;
    }

    public NodeChildrenCollection Get(NodeId parentId)
    {
      if (!myChildren.TryGetValue(parentId, out var children))
        myChildren[parentId] = children = myCreate(parentId);
      return children;
    }

    public void Add(NodeId parentId, NodeId id) => Get(parentId).Add(id);

    public void Remove(NodeId parentId, NodeId id) => Get(parentId).Remove(id);

    /// <summary>Every node's children go (as removed, for the view to see).</summary>
    public void Clear()
    {
      foreach (var children in myChildren.Values)
        children.Clear();
    }
  }
}
