using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// Collects the parents whose children changed while it is suspended (each time they are told of), and gives them
  /// back when it is resumed.
  /// </summary>
  public class StoredModelChildrenChangedNotifier : IStoredModelChildrenChangedNotifier
  {
    private readonly List<NodeId> myParents = new List<NodeId>();
    private bool mySuspended;

    public void Suspend()
    {
      lock (myParents)
        mySuspended = true;
    }

    public IList<NodeId> Resume()
    {
      lock (myParents)
      {
        mySuspended = false;
        var parents = new List<NodeId>(myParents);
        myParents.Clear();
        return parents;
      }
    }

    public void Notify(NodeId parentId)
    {
      lock (myParents)
        if (mySuspended)
          myParents.Add(parentId);
    }
  }
}
