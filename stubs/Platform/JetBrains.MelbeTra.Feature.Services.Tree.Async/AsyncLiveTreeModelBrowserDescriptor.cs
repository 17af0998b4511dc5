// Stand-in for the platform's descriptor of a browser of an asynchronous live tree: the model it makes over the adapter
// (its own, or the one a derived descriptor makes), the presenter of its rows, and the expansion of nodes, whose children
// are built as it wraps their evaluation; whether it is updating its content, and its rows' quick search.
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public abstract class AsyncLiveTreeModelBrowserDescriptor : LiveTreeModelBrowserDescriptor
  {
    protected readonly ITreeModelAdapter myTreeModelAdapter;
    protected readonly IShellLocks myLocks;
    protected readonly AsyncLiveTreeModel myTreeModel;
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;

    protected AsyncLiveTreeModelBrowserDescriptor(Lifetime lifetime, ISolution solution, ITreeModelAdapter treeModelAdapter,
      StructuredPresenter<TreeModelNode, IPresentableItem> presenter) : base(solution)
    {
      myTreeModelAdapter = treeModelAdapter;
      myPresenter = presenter;
      myLocks = solution.Locks;
      IsUpdatingContent = new Property<bool>(myLifetime, "AsyncLiveTreeModelBrowserDescriptor.IsUpdatingContent");
      myTreeModel = CreateAsyncLiveTreeModel();
    }

    public ITreeModelAdapter TreeModelAdapter => myTreeModelAdapter;

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;

    public new AsyncLiveTreeModel Model => myTreeModel;

    public override LiveTreeGroupModel<object> TreeModel => myTreeModel;

    /// <summary>True while the browser updates its content.</summary>
    public IProperty<bool> IsUpdatingContent { get; }

    public bool SupportMultiSelection { get; set; } = true;

    public bool AutoExpandSingleChild { get; set; } = true;

    public virtual bool UseAutoContrastFontColorForPrimaryColumn => true;

    public virtual bool AutoExpandOnQuickSearch(TreeModelNode node) => true;

    protected virtual AsyncLiveTreeModel CreateAsyncLiveTreeModel() =>
      new AsyncLiveTreeModel(myLifetime, RwLock, Presenter, myTreeModelAdapter, myLocks,
        Solution.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>(), null, null);

    /// <summary>Runs the evaluation of the nodes asked to be expanded.</summary>
    protected virtual void WrapEvaluateNodes(Action evaluateNodes) => evaluateNodes();

    /// <summary>Builds the children of the nodes.</summary>
    protected virtual void ExpandRequestedNodes(ICollection<NodeWithAsyncChildren> nodesToEvaluate) =>
      WrapEvaluateNodes(() =>
      {
        foreach (var node in nodesToEvaluate)
          myTreeModel.ExpandAsync(node).Wait();
      });

    /// <summary>The node is expanded in a view: its children are built.</summary>
    public virtual void OnExpanded(TreeModelNode node)
    {
      if (node is NodeWithAsyncChildren asyncNode)
        ExpandRequestedNodes(new[] {asyncNode});
    }

    /// <summary>Whether the row matches the quick search's text: that of its view model.</summary>
    public virtual bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText) =>
      string.IsNullOrEmpty(quickSearchText) ||
      modelNode is NodeWithAsyncChildren node && GetMatcher(quickSearchText).Matches(node.ViewModel.RichText.Value?.Text);

    protected QuickSearchTextMatcher GetMatcher(string quickSearchText) => new QuickSearchTextMatcher(quickSearchText);
  }
}
