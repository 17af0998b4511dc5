// Stand-in for the platform's live tree model of items grouped by groupings: a node is made for each item that it takes,
// and dropped (disposed) with the item; the filter, evaluated again each time one of its dependencies changes, tells which
// nodes are shown; the items are guarded by the model's lock.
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
        if (value != null)
          foreach (var item in value)
            AddNode(item);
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
      foreach (var item in args.OldItems ?? new object[0])
        RemoveNode(item);
      foreach (var item in args.NewItems ?? new object[0])
        AddNode(item);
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
    }

    private void RemoveNode(object item)
    {
      lock (myNodes)
      {
        if (!myNodes.TryGetValue(item, out var node))
          return;
        node.IsDisposed = true;
        myNodes.Remove(item);
      }
    }
  }
}
