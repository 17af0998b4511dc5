/*
 * Produces WPF views for tree nodes under the tree's read lock and schedules calculation for nodes
 * whose view models are not yet calculated. GetView returns an "Analyzing..." placeholder for
 * temporary nodes, a text block for ids absent from storage, or otherwise the stored view model's
 * own view. Not-calculated models are also pushed onto a shared stack, and the refresh grouping
 * event is fired. That event later runs Refresh, which passes the stack, the event, the shell
 * locks, the tree write lock and the storage to a new commit client. Refresh then submits that
 * client to the async commit service.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Icons.Animation;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class NodeRenderingService
  {
    private readonly Lifetime myLifetime;
    private readonly INodeViewModelStorage myNodeViewModelStorage;
    private readonly IShellLocks myLocks;
    private readonly ReadWriteLock myTreeLock;
    private readonly IAbstractAsyncCommitService myAsyncCommitService;
    /// <summary>
    /// A concurrent collection is needed because GetView pushes onto it while holding only the read
    /// lock, which several readers can hold at once. The same instance is shared with every commit
    /// client that Refresh builds.
    /// </summary>
    private readonly ConcurrentStack<NodeWithAutomation> myNodesForRendering;
    private readonly IGroupingEvent myRefreshEvent;
    private readonly RichText myCalculatingTempNodeViewModelText;
    private readonly PresentableItemImageCollection myCalculatingTempNodeViewModelIcons;

    public NodeRenderingService(Lifetime lifetime, INodeViewModelStorage nodeViewModelStorage, IShellLocks locks,
      IGroupingEventFactory groupingEventFactory, ReadWriteLock treeLock, IAbstractAsyncCommitService asyncCommitService)
    {
      myLifetime = lifetime;
      myNodeViewModelStorage = nodeViewModelStorage;
      myLocks = locks;
      myTreeLock = treeLock;
      myAsyncCommitService = asyncCommitService;

      myNodesForRendering = new ConcurrentStack<NodeWithAutomation>();

      myCalculatingTempNodeViewModelText = "Analyzing...";
      myCalculatingTempNodeViewModelIcons = new PresentableItemImageCollection
      {
        new RotatedIconId(CommonThemedIcons.Hourglass.Id),
      };

      // Repeated Fire calls are grouped by this event, so Refresh runs after a 50 ms delay rather
      // than once for each requested node.
      myRefreshEvent = groupingEventFactory.Create(lifetime, nameof(NodeRenderingService) + "::Refresh", 50.Milliseconds(), GroupingEventProlongation.NotPermitted,
        ThreadingPolicy.Managed, Refresh);
    }

    public UIElement GetView(NodeId id, IRefreshableViewModel refreshable)
    {
      using (myTreeLock.ReadLock.Using())
      {
        if (id is TempNodeId)
          return CreateViewForCalculatingTempNode(id);

        var viewModel = myNodeViewModelStorage.TryGetViewModel(id);
        if (viewModel == null)
        {
          return CreateViewForMissingItem(id);
        }

        // The not-calculated model's view is still returned immediately, and its content follows
        // CalculatedViewModel once that property is set.
        if (viewModel is NotCalculatedViewModel notCalculatedViewModel)
        {
          myNodesForRendering.Push(new NodeWithAutomation(id, notCalculatedViewModel));
          myRefreshEvent.Fire();
        }

        return viewModel.CreateView();
      }
    }

    private void Refresh()
    {
      // A new client is built on every Refresh, and it receives the write lock rather than the
      // read lock that GetView takes.
      var storedModelAsyncCommitClient = new StoredModelAsyncCommitClient(myLifetime, myNodesForRendering, myRefreshEvent, myLocks, myTreeLock.WriteLock, myNodeViewModelStorage);
      myAsyncCommitService.RequestCommit(storedModelAsyncCommitClient);
    }

    private UIElement CreateViewForCalculatingTempNode(NodeId id)
    {
      var notCalculatedViewModel = new RichTextTreeNodeViewModel2(id, myCalculatingTempNodeViewModelText, myCalculatingTempNodeViewModelIcons);
      return notCalculatedViewModel.CreateView();
    }

    private static UIElement CreateViewForMissingItem(NodeId id)
    {
      return new TextBlock { Text = "missing " + id };
    }
  }
}
