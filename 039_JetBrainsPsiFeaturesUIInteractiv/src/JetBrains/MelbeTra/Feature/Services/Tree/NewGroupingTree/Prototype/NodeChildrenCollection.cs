using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// The children of a node in the stored model. The view sees them once they are sorted and published; while they are
  /// not sorted, it sees one temporary child in their place. The children removed are kept until they are cleaned.
  /// </summary>
  public class NodeChildrenCollection
  {
    private readonly NodeId myParentId;
    private readonly IComparer<NodeId> myComparer;
    private readonly List<NodeId> myChildren = new List<NodeId>();
    private readonly List<NodeId> myRemoved = new List<NodeId>();
    private readonly Changes myChanges = new Changes();
    private List<NodeId> myPublished = new List<NodeId>();

    public NodeChildrenCollection(NodeId parentId, IComparer<NodeId> comparer)
    {
      myParentId = parentId;
      myComparer = comparer;
    }

    public bool ChildrenSorted { get; set; }

    /// <summary>Tells the view when the children it sees change.</summary>
    public INotifyCollectionChanged CollectionChanged => myChanges;

    public void Add(NodeId id) => myChildren.Add(id);

    public void Remove(NodeId id)
    {
      if (myChildren.Remove(id))
        myRemoved.Add(id);
    }

    public void Clear()
    {
      myRemoved.AddRange(myChildren);
      myChildren.Clear();
    }

    public void Sort() => myChildren.Sort(myComparer);

    /// <summary>The children removed since the last call.</summary>
    public IList<NodeId> TakeRemoved()
    {
      var removed = new List<NodeId>(myRemoved);
      myRemoved.Clear();
      return removed;
    }

    /// <summary>The view sees the children as they are now.</summary>
    public void Publish()
    {
      myPublished = new List<NodeId>(myChildren);
      myChanges.Reset(this);
    }

    public int FetchCount() => Shown.Count;

    public IEnumerable<object> FetchChildren(int index, int count) => Shown.Skip(index).Take(count < 0 ? int.MaxValue : count).Cast<object>().ToList();

    public bool HasChildren() => myChildren.Count > 0;

    public int IndexOf(NodeId id) => Shown.IndexOf(id);

    private List<NodeId> Shown => !ChildrenSorted && myChildren.Count > 0 ? new List<NodeId> {new TempNodeId(myParentId)} : myPublished;

    private sealed class Changes : INotifyCollectionChanged
    {
      public event NotifyCollectionChangedEventHandler CollectionChanged;

      public void Reset(object sender) => CollectionChanged?.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
  }
}
