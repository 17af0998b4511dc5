// Stand-in for the platform's asynchronous live tree model: a node for the adapter's root, and for each child of a node
// once the node is expanded (built first by the adapter, asynchronously when they aren't yet; a child that repeats a node
// above it stands as a recursive value); each node's value is presented into its view model when it is made.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public class AsyncLiveTreeModel : RichTextLiveTreeModel
  {
    protected readonly IShellLocks myLocks;
    protected readonly IFreeThreadedThrottlingGroupingEvent myThrottlingGroupingEvent;
    private readonly ITreeModelAdapter myAdapter;
    private TreeModelNode myRoot;

    public AsyncLiveTreeModel(Lifetime lifetime, ReadWriteLock rwLock, StructuredPresenter<TreeModelNode, IPresentableItem> presenter,
      ITreeModelAdapter treeModelAdapter, IShellLocks locks, IFreeThreadedThrottlingGroupingEventFactory freeThreadedThrottlingGroupingEventFactory,
      ILiveTreeModelComparer comparer, INodeChildrenUpdaterFactory nodeChildrenUpdaterFactory)
      : base(lifetime, rwLock, locks, freeThreadedThrottlingGroupingEventFactory, presenter, null, comparer, null, null, nodeChildrenUpdaterFactory)
    {
      myLocks = locks;
      myAdapter = treeModelAdapter;
      myThrottlingGroupingEvent = freeThreadedThrottlingGroupingEventFactory.Create(lifetime, rwLock);
    }

    /// <summary>The node of the adapter's root, made when first asked for; none when the adapter has no root.</summary>
    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots
    {
      get
      {
        if (myRoot == null && myAdapter.RootNode != null)
          myRoot = MakeNode(myAdapter.RootNode, null);
        return myRoot == null ? new JetBrains.TreeModels.TreeModelNode[0] : new JetBrains.TreeModels.TreeModelNode[] {myRoot};
      }
    }

    protected override ITreeModelNode CreateNode(object dataItem) => CreateMeaningfullNode(this, new WrappedNodeValue(dataItem), myThrottlingGroupingEvent);

    /// <summary>A node of the wrapped value that builds its children asynchronously.</summary>
    protected static NodeWithAsyncChildren CreateMeaningfullNode(RichTextLiveTreeModel model, WrappedNodeValue value,
      IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent) =>
      new NodeWithAsyncChildren(model, value, throttlingGroupingEvent);

    /// <summary>Called on each node made, once its value is presented.</summary>
    public virtual void EvaluateNodeViewModel(ITreeModelNode node)
    {
    }

    /// <summary>Runs the continuation once the task of building children ends.</summary>
    protected virtual Task WireExpandContinuation(Task task, Action<Task> continuation) => task.ContinueWith(continuation, TaskScheduler.Default);

    internal bool CanHaveChildren(NodeWithAsyncChildren node) => myAdapter.CanHaveChildren(TreeModelNodeUtil.GetMeaningfulDataValue(node));

    /// <summary>Drops the node's children: the next expansion builds them again.</summary>
    public void ReinitializeChildren(TreeModelNode node)
    {
      node.Children.Clear();
      if (node is NodeWithAsyncChildren asyncNode)
        asyncNode.Evaluated = false;
    }

    /// <summary>Makes the node's children, once the adapter has built them.</summary>
    public Task ExpandAsync(NodeWithAsyncChildren node)
    {
      if (node.Evaluated)
        return Task.CompletedTask;
      var value = TreeModelNodeUtil.GetMeaningfulDataValue(node);
      if (myAdapter.IsOutgoingBuilt(value))
      {
        FillChildren(node, value);
        return Task.CompletedTask;
      }
      return WireExpandContinuation(myAdapter.BuildOutgoingAsync(value), task =>
      {
        if (!task.IsFaulted && !task.IsCanceled)
          FillChildren(node, value);
      });
    }

    private void FillChildren(NodeWithAsyncChildren node, object value)
    {
      using (Lock.WriteLock.Using())
      {
        if (node.Evaluated)
          return;
        foreach (var child in myAdapter.GetOutgoing(value))
          ((TreeModelNode) node).Children.Add(MakeNode(IsRecursive(node, child) ? new RecursiveNodeValue(child) : child, node));
        node.Evaluated = true;
      }
    }

    private bool IsRecursive(TreeModelNode parent, object child)
    {
      for (var node = parent; node != null; node = node.Parent)
        if (myAdapter.RecursionPreventionCompare(TreeModelNodeUtil.GetMeaningfulDataValue(node), child))
          return true;
      return false;
    }

    private TreeModelNode MakeNode(object item, TreeModelNode parent)
    {
      // A row of another kind (a placeholder) stands as a plain node of its value.
      var node = CreateNode(item) as TreeModelNode ?? new TreeModelNode(parent, item);
      node.Parent = parent;
      if (node is NodeWithAsyncChildren asyncNode && asyncNode.ViewModel is IPresentableItem presentable)
        Presenter?.PresentObject(TreeModelNodeUtil.GetMeaningfulDataValue(node), presentable, node, PresentationState.Normal);
      EvaluateNodeViewModel(node);
      return node;
    }
  }
}
