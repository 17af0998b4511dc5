/*
 * Shows a debugger property tree as an asynchronous live tree browser for a data tip, joining a
 * DebugDataTipTreeModel adapter, a DebugPropertyPresenter and a DebugPropertySorter. The nested
 * MyAsyncLiveTreeModel turns data items into nodes and wraps each value in a WrappedNodeValue, so
 * later updates can swap the underlying property without recreating the node. UpdateTree rebuilds
 * the adapter's root under the solution read lock, then walks the existing nodes and pushes the
 * fresh property values into them before queuing an annotation refresh. Reevaluate and
 * EditNodeValue send their debugger work through ExecuteOrQueueReadLock. Terminate ends the
 * lifetime definition that also disposes the adapter.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger;

public partial class DebugDataTipDescriptor : AsyncLiveTreeModelBrowserDescriptor, INodeValueEditable, IDebugDataTip
{
  private readonly bool myExpandRootInitially;
  private readonly ITreeNode? myContext;
  private readonly LifetimeDefinition myLifetimeDefinition;
  /// <summary>
  /// Same object as the base TreeModelAdapter, but kept with its concrete type so UpdateRoot and
  /// BuildChildrenOnUIThread can be called on it. It is disposed when the constructor's lifetime
  /// ends.
  /// </summary>
  private readonly DebugDataTipTreeModel myTreeModelAdapter;

  public DebugDataTipDescriptor(
    LifetimeDefinition lifetimeDefinition,
    ISolution solution,
    DebugDataTipTreeModel model,
    bool expandRootInitially,
    ITreeNode? context)
    : base(lifetimeDefinition.Lifetime, solution, model,
      new DebugPropertyPresenter(lifetimeDefinition.Lifetime, solution, context, new DebugPropertyPresenterColors(solution, false)))
  {
    myLifetimeDefinition = lifetimeDefinition;
    myExpandRootInitially = expandRootInitially;
    myContext = context;
    SupportMultiSelection = false;
    AutoExpandSingleChild = false;
    // IsBusy feeds IsUpdatingContent for the whole lifetime, so setting IsBusy in UpdateTree marks
    // the tip as updating.
    IsBusy.FlowInto(lifetimeDefinition.Lifetime, IsUpdatingContent);
    myTreeModelAdapter = (DebugDataTipTreeModel)TreeModelAdapter;
    lifetimeDefinition.Lifetime.AddDispose(myTreeModelAdapter);
    // The base LifetimeDefinition is disposed along with the passed lifetime, so one Terminate
    // call tears down both.
    lifetimeDefinition.Lifetime.AddDispose(LifetimeDefinition);
  }
  
  public ITreeNode? Context { get { return myContext; } }

  /// <summary>
  /// Node creation goes through MyAsyncLiveTreeModel, so the tree uses the DebugPropertySorter and
  /// the presenter built in the constructor.
  /// </summary>
  protected override AsyncLiveTreeModel CreateAsyncLiveTreeModel() => new MyAsyncLiveTreeModel(
    LifetimeDefinition.Lifetime,
    RwLock,
    Solution,
    Presenter,
    TreeModelAdapter,
    Solution.Locks,
    Solution.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>()
  );
  public partial class MyAsyncLiveTreeModel : AsyncLiveTreeModel
  {
    private readonly IShellLocks mySolutionLocks;

    public MyAsyncLiveTreeModel(
      Lifetime lifetime,
      NoContentLockInsideReadWriteLock rwLock,
      ISolution solution,
      [NotNull] StructuredPresenter<TreeModelNode, IPresentableItem> presenter,
      ITreeModelAdapter treeModelAdapter,
      IShellLocks solutionLocks,
      [NotNull] IFreeThreadedThrottlingGroupingEventFactory freeThreadedThrottlingGroupingEventFactory)
      : base(lifetime, rwLock, presenter, treeModelAdapter, solutionLocks, freeThreadedThrottlingGroupingEventFactory,
        new DebugPropertySorter(), null)
    {
      mySolutionLocks = solutionLocks;
    }

    /// <summary>
    /// Left empty, so this model does no per-node view model evaluation.
    /// </summary>
    public override void EvaluateNodeViewModel(ITreeModelNode node)
    {
    }

    /// <summary>
    /// Expansion continuations run on the guarded main-thread scheduler and are not cancellable, so
    /// continuation code can touch UI state.
    /// </summary>
    protected override Task WireExpandContinuation(Task task, Action<Task> continuation) =>
      task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None,
        myLocks.Tasks.GuardedMainThreadScheduler);

    protected override ITreeModelNode CreateNode(object dataItem)
    {
      // A value that is still being calculated gets a plain rich-text node, not a
      // DebugPropertyNode.
      if (dataItem is CalculatingNodeValue)
        return new CompositeRichTextLiveTreeNode(this, dataItem, myThrottlingGroupingEvent);

      // A recursive value is unwrapped to its DataValue, and its node is created with
      // notifications disabled.
      if (dataItem is RecursiveNodeValue recursiveNode)
        return new DebugPropertyNode(this, new WrappedNodeValue(recursiveNode.DataValue),
          myThrottlingGroupingEvent)
        {
          Modifiers = TreeModelNodeModifiers.DisableNotifications,
        };

      // Every other item is wrapped, so UpdateNode can later replace OriginalValue in place.
      return new DebugPropertyNode(this, new WrappedNodeValue(dataItem), myThrottlingGroupingEvent);
    }
  }
  
  public override bool CustomizeActionBar(IActionBar bar) { return true; }
  
  public override QuickSearchVisibilityBehavior QuickSearchVisibilityBehavior
  {
    get
    {
      return QuickSearchVisibilityBehavior.AlwaysVisible;
    }
  }

  public override string? ContextMenuID { get { return null; } }
  
  public override bool AutoExpandOnQuickSearch([NotNull] TreeModelNode node)
  {
    return false;
  }
  
  public override bool UseAutoContrastFontColorForPrimaryColumn
  {
    get
    {
      return false;
    }
  }

  public override bool ExpandNodeInitially([NotNull] TreeModelNode modelNode)
  {
    // Only a node with no parent expands at start, and only when the constructor asked for it.
    return myExpandRootInitially && modelNode.Parent == null;
  }

  protected override void WrapEvaluateNodes(Action evaluateNodes)
  {
    // Evaluation runs as a task and the caller waits at most 100 ms. If it takes longer, the
    // method returns while the task keeps running.
    var wait = new Task(evaluateNodes, TaskCreationOptions.AttachedToParent);
    wait.Start();
    wait.Wait(100);
  }

  protected override void ExpandRequestedNodes(ICollection<NodeWithAsyncChildren> nodesToEvaluate)
  {
    // Base expansion runs under the read lock.
    using (myLocks.UsingReadLock())
      base.ExpandRequestedNodes(nodesToEvaluate);
  }

  public override string? ActionBarID { get { return null; } }

  public override bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText)
  {
    // Empty search text matches every node. For non-empty text, only DebugPropertyNodes can match.
    if (quickSearchText != string.Empty)
    {
      if (modelNode is not DebugPropertyNode debugPropertyNode)
        return false;
      // Name and value text are joined with no separator. For example, name "count" and value "5"
      // are searched as "count5".
      var text = new StringBuilder();
      var rt = debugPropertyNode.ViewModel.RichText.Value;
      if (rt != null)
        text.Append(rt.Text);
      var rtValue = debugPropertyNode.ViewModel.ValueRichText.Value;
      if (rtValue != null)
        text.Append(rtValue.Text);

      var m = GetMatcher(quickSearchText);
      var result = m.Matches(text.ToString());
      // When the search starts with a quote, a match counts only if bit 8 is set in the matcher's
      // score.
      if (result && quickSearchText.StartsWith("\""))
        return ((int)m.CurrentScore & 8) != 0;
      return result;
    }
    return true;
  }

  public void Terminate()
  {
    myLifetimeDefinition.Terminate();
  }

  public void UpdateTree(ISolution solution)
  {
    // The busy flag covers the whole update, and the finally block clears it even if rebuilding
    // throws.
    IsBusy.Value = true;
    try
    {
      using (mySolution.Locks.UsingReadLock())
      {
        myTreeModelAdapter.UpdateRoot();
        // Single() expects exactly one root and throws otherwise. A root that is not a
        // DebugProperty2, including null, leaves the nodes untouched.
        var node = (TreeModelNode) Model.Roots.Single();
        if (myTreeModelAdapter.RootNode is DebugProperty2 root)
          UpdateNode(node, root);
      }

      var debugger = solution.GetComponent<VsDebugVisualizerComponent>();
      // Runs after the read lock above is released, either queued or executed under a read lock.
      mySolution.Locks.ExecuteOrQueueReadLock("UpdateAnnotations", () =>
        {
          debugger.UpdateAnnotations(VsDebugVisualizerComponent.CalculateAdornmentsMode.All);
        }
      );
    }
    finally
    {
      IsBusy.Value = false;
    }
  }

  /// <summary>
  /// Puts the new property into the node's wrapper and refreshes the node. Then it pairs each
  /// wrapped child with the property child at the same index. For example, with 3 node children and
  /// 2 property children, the third node is left as it was.
  /// </summary>
  private void UpdateNode(TreeModelNode node, IDebugProperty value, bool updateChildren = true)
  {
    if (node.DataValue is not WrappedNodeValue wrapped)
      return;

    wrapped.OriginalValue = value;
    ((RichTextLiveTreeModel)Model).UpdateItem((ITreeModelNode)node);
    if (!updateChildren)
      return;

    for (int i = 0; i < node.Children.Count; i++)
    {
      if (node.Children[i].DataValue is not WrappedNodeValue wrappedChild)
        continue;
      if (wrappedChild.OriginalValue is IDebugProperty)
      {
        // Ensures the property's children are built before GetChildren is read. This asserts the
        // main thread.
        myTreeModelAdapter.BuildChildrenOnUIThread(value);

        var children = value.GetChildren();
        if (i < children.Count)
          UpdateNode(node.Children[i], children[i]);
      }
    }
  }

  public void Reevaluate(DebugPropertyNode node)
  {
    var debugProperty = node.Value;
    // Only a DebugProperty2 that can be reevaluated is handled, and the work is queued for the
    // descriptor's lifetime.
    if (debugProperty is DebugProperty2 property && property.CanBeReevaluated)
      mySolution.Locks.ExecuteOrQueueReadLock(myLifetime, "DebugProperty.Reevaluate", () =>
        {
          property.Reevaluate();
          myTreeModelAdapter.BuildChildrenOnUIThread(property);
          // Children are not updated here because ReinitializeChildren below rebuilds them.
          UpdateNode(node, property, false);
          using (SyncHelper.InterruptableUsing(RwLock.WriteLock))
          {
            // Read before ReinitializeChildren, so a node that was expanded is expanded again
            // afterwards.
            var expanded = node.Evaluated;
            myTreeModel.ReinitializeChildren(node);
            if (expanded)
              base.OnExpanded(node);
          }
        }
      );
  }

  public void EditNodeValue(ISolution solution, TreeModelNode node)
  {
    // Child of the descriptor lifetime. Ending it at the end of editing also ends the editing flag
    // and the handler bound to it.
    var editingLifetime = Lifetime.Define(myLifetime);
    if (node is DebugPropertyNode propertyNode)
    {
      // A node that is already in editing mode is not edited a second time.
      if (propertyNode.ViewModel.EditingMode.Value)
        return;

      if (propertyNode.Value is not DebugProperty2 property || !property.CanSetValueAsString())
        return;

      propertyNode.ViewModel.EditingMode.SetValue(editingLifetime.Lifetime, true, null);
      propertyNode.ViewModel.EditingFinishedRequest.Advise(editingLifetime.Lifetime,
        (string newValue) =>
        {
          // Unchanged text skips the write, but editing still ends below.
          if (propertyNode.ViewModel.ValueRichText.Value?.Text != newValue)
          {
            mySolution.Locks.ExecuteOrQueueReadLock(myLifetime, "DebugPropertyWithChildren.SetValueAsString", () =>
                {
                  // fHex becomes true when the parent's settings list this property's name among
                  // its hexadecimal children. The flag is passed to SetValueAsString.
                  var fHex = false;
                  if (property.Parent is DebugProperty2 parent)
                  {
                    var helper = new DebugVisualizerSettingHelper(mySolution.GetSettingsStore());
                    var hexItems = helper.GetHexadecimalChildren(parent);
                    if (hexItems.Contains(property.GetName()))
                      fHex = true;
                  }

                  property.SetValueAsString(newValue, fHex);
                  // The whole tree is refreshed after the write, so the displayed values reflect
                  // it.
                  UpdateTree(solution);
                }
              );
          }

          editingLifetime.Terminate();
        }
      );
    }
  }
}
