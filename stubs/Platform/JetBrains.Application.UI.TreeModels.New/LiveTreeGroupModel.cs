// Stand-in for the platform's live tree model of items grouped by groupings: a node is made for each item that it takes,
// and dropped (disposed) with the item; the filter, evaluated again each time one of its dependencies changes, tells which
// nodes are shown; the items are guarded by the model's lock. Each batch of changes to the items (the first fill too)
// runs between BeforeInitialize and AfterInitialize, each node added or removed told as a child of the root; the
// model may be suspended (nested) around changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.Util.Concurrency;

namespace JetBrains.Application.UI.TreeModels.New
{
  public abstract class LiveTreeGroupModel<TGroup> : LiveTreeModel
  {
    private readonly Func<object, bool> myTakesItem;
    private readonly ILiveTreeModelFilter myFilter;
    private readonly Dictionary<object, LiveTreeModelNode> myNodes = new Dictionary<object, LiveTreeModelNode>();
    private IEnumerable myItems;

    protected LiveTreeGroupModel(Lifetime lifetime, ReadWriteLock @lock, IThreading threading, ILiveTreeModelFilter filter,
      Func<object, bool> takesItem)
    {
      Lifetime = lifetime;
      Lock = @lock;
      myFilter = filter;
      myTakesItem = takesItem ?? (_ => true);
      if (filter != null)
        foreach (var dependency in filter.Dependencies)
          dependency.Advise(lifetime, () => FilterChanged?.Invoke(this, EventArgs.Empty));
    }

    public Lifetime Lifetime { get; }

    /// <summary>The node above the items' nodes.</summary>
    public ITreeModelNode Root { get; } = new LiveTreeModelNode(null);

    private int mySuspended;

    public void Suspend()
    {
      if (++mySuspended == 1)
        OnSuspended();
    }

    public void Resume()
    {
      if (--mySuspended == 0)
        OnResumed();
    }

    protected virtual void OnSuspended()
    {
    }

    protected virtual void OnResumed()
    {
    }

    protected virtual void BeforeInitialize()
    {
    }

    protected virtual void AfterInitialize()
    {
    }

    protected virtual void OnChildAdded(ITreeModelNode parent, ITreeModelNode child)
    {
    }

    protected virtual void OnChildRemoved(ITreeModelNode parent, ITreeModelNode child)
    {
    }

    /// <summary>Drops (disposes) every node, telling of none.</summary>
    public virtual void CleanAll()
    {
      lock (myNodes)
      {
        foreach (var node in myNodes.Values)
          node.IsDisposed = true;
        myNodes.Clear();
      }
    }

    public override ReadWriteLock Lock { get; }

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots => new JetBrains.TreeModels.TreeModelNode[0];

    /// <summary>Fires when the filter's verdicts may have changed.</summary>
    public event EventHandler FilterChanged;

    /// <summary>The items; a node is made for each item added that the model takes, and disposed with it.</summary>
    public IEnumerable Items
    {
      get => myItems;
      set
      {
        if (myItems is INotifyCollectionChanged old)
          old.CollectionChanged -= OnItemsChanged;
        myItems = value;
        if (value is INotifyCollectionChanged changing)
          changing.CollectionChanged += OnItemsChanged;
        if (value == null)
          return;
        BeforeInitialize();
        try
        {
          foreach (var item in value)
            AddNode(item);
        }
        finally
        {
          AfterInitialize();
        }
      }
    }

    /// <summary>The nodes of the items, those the filter hides left out, in the order of the items.</summary>
    public IList<ITreeModelNode> GetVisibleNodes()
    {
      lock (myNodes)
        return myNodes.Values.OrderBy(node => node.Index).Cast<ITreeModelNode>()
          .Where(node => myFilter == null || myFilter.Matches(node) != LiveTreeModelFilterMatchResult.DoesNotMatch).ToList();
    }

    protected virtual ITreeModelNode CreateNode(object dataItem) => new LiveTreeModelNode(dataItem);

    /// <summary>The nodes of the item: its node, when the model took it.</summary>
    public virtual IEnumerable<ITreeModelNode> GetNodes(object item)
    {
      lock (myNodes)
        return myNodes.TryGetValue(item, out var node) ? new ITreeModelNode[] {node} : new ITreeModelNode[0];
    }

    /// <summary>Fires with a node to be presented again, or with null when all are to be grouped again.</summary>
    public event Action<ITreeModelNode> NodesChanged;

    /// <summary>Groups the nodes again.</summary>
    protected void ForceRegrouping() => NodesChanged?.Invoke(null);

    /// <summary>Presents the node again.</summary>
    public void UpdateItem(ITreeModelNode node) => NodesChanged?.Invoke(node);

    private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      BeforeInitialize();
      try
      {
        foreach (var item in args.OldItems ?? new object[0])
          RemoveNode(item);
        foreach (var item in args.NewItems ?? new object[0])
          AddNode(item);
      }
      finally
      {
        AfterInitialize();
      }
    }

    private int myNextIndex;

    private void AddNode(object item)
    {
      if (!myTakesItem(item))
        return;
      var node = CreateNode(item) as LiveTreeModelNode ?? new LiveTreeModelNode(item);
      lock (myNodes)
      {
        node.Index = myNextIndex++;
        myNodes[item] = node;
      }
      OnChildAdded(Root, node);
    }

    private void RemoveNode(object item)
    {
      LiveTreeModelNode node;
      lock (myNodes)
      {
        if (!myNodes.TryGetValue(item, out node))
          return;
        node.IsDisposed = true;
        myNodes.Remove(item);
      }
      OnChildRemoved(Root, node);
    }
  }
}
