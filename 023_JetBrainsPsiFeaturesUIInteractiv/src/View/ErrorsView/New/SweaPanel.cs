/*
 * Presents solution-wide analysis results as a live tree grid and answers data-context queries
 * from actions about the current selection. The constructor borrows the tree model's read/write
 * lock, binds Delete to ignoring issues, and forwards grid expansion to the descriptor until the
 * lifetime ends. Each data rule reads the selected TreeModelNode list from the context and turns
 * it into issue infos, typed nodes or summed counts. The presenter context and issue-info cache
 * passed in are handed back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  internal class SweaPanel : LiveTreeModelBrowserView, IAsyncUpdatingContent
  {
    private readonly MutableErrorsTreePresenterContext myContext;
    private readonly IIssueInfoCache myIssueInfoCache;
    readonly ReadWriteLock myBgLock;

    public SweaPanel([NotNull] Lifetime lifetime, [NotNull] SweaTreeDescriptor descriptor, MutableErrorsTreePresenterContext context, IIssueInfoCache issueInfoCache)
      : base(lifetime, descriptor, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionBarManager>(), Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<IWindowsHookManager>(), Shell.Instance.GetComponent<IFrameFocusHelper>())
    {
      // The model must be a SweaLiveTreeModel or the cast throws; its lock guards the node data
      // that CollectIssues walks.
      myBgLock = ((SweaLiveTreeModel) (descriptor.Model)).Lock;

      myContext = context;
      myIssueInfoCache = issueInfoCache;
      // Shares the descriptor's property instance rather than copying its value, so changes the
      // descriptor makes show through this panel.
      IsUpdatingContent = descriptor.IsUpdatingContent;


      BindAction<IgnoreIssuesAction>(Key.Delete);

      var viewOnExpanded = new Action<object>(descriptor.OnExpanded);
      GridView.Expanded += viewOnExpanded;
      // Unsubscribing when the lifetime ends stops grid expansions from reaching the descriptor
      // once the panel is gone.
      lifetime.AddAction(()=> GridView.Expanded -= viewOnExpanded);
    }

    public IProperty<bool> IsUpdatingContent { get; }

    public override IEnumerable<IDataRule> GetDataRules()
    {
      // Base rules come first; the tree-specific rules below are appended to the same list.
      var baseData = new List<IDataRule>();
      baseData.AddRange(base.GetDataRules());

      return baseData.AddRule<object>("NewSweaTreeGetTreeMarker", SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT, GetTreeMarker)
                     .AddRule("NewSweaTreeGetSelectedIssues", SweaTreeDescriptor.SELECTED_ISSUES_DATA_CONSTANT, context => GetSelectedIssues(context, myIssueInfoCache))
                     .AddRule("NewSweaTreeGetContext", SweaTreeDescriptor.MUTABLE_ERRORS_TREE_PRESENTER_CONTEXT, context => myContext)
                     .AddRule("NewSweaTreeGetSelectedIssues", SweaTreeDescriptor.SELECTED_NODES_DATA_CONSTANT, GetSelectedNodes)
                     .AddRule("NewSweaTreeGetAllIssues", SweaTreeDescriptor.ALL_ISSUES_DATA_CONSTANT, context => GetAllIssues(myIssueInfoCache))
                     .AddRule("NewSweaTreeGetCanIgnore", SweaTreeDescriptor.CAN_IGNORE, GetCanIgnore)
                     .AddRule("NewSweaTreeGetIgnored", SweaTreeDescriptor.IGNORED, GetIgnored);
    }

    /// <summary>
    /// Yields a fresh object on every request, so this key always has data whatever is selected.
    /// </summary>
    private static object GetTreeMarker([NotNull] IDataContext context)
    {
      return new object();
    }

    /// <summary>
    /// Returns null, not an empty set, when the context has no node list. Otherwise it walks every
    /// selected node and gathers issue infos into a hash set. If a group and one of its leaves are
    /// both selected, that issue is kept once whenever the cache returns equal infos.
    /// </summary>
    private ICollection<IIssueInfo> GetSelectedIssues([NotNull] IDataContext context, IIssueInfoCache issueInfoCache)
    {
      var nodes = context.GetData<IList<TreeModelNode>>(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null)
      {
        return null;
      }

      var set = new JetHashSet<IIssueInfo>();
      foreach (var node in nodes)
      {
        CollectIssues(node, set, issueInfoCache);
      }

      return set;
    }

    /// <summary>
    /// Unlike GetSelectedIssues, an absent node list gives an empty list; selected nodes that are
    /// not ISweaLiveTreeNode are dropped.
    /// </summary>
    private static ICollection<ISweaLiveTreeNode> GetSelectedNodes([NotNull] IDataContext context)
    {
      var nodes = context.GetData<IList<TreeModelNode>>(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null)
      {
        return EmptyList<ISweaLiveTreeNode>.Instance;
      }

      return nodes.OfType<ISweaLiveTreeNode>().ToList();
    }

    /// <summary>
    /// Depth-first walk under the model's read lock, which is taken again at each level of
    /// recursion.
    /// </summary>
    private void CollectIssues(TreeModelNode node, ICollection<IIssueInfo> issues, IIssueInfoCache issueInfoCache)
    {
      using (myBgLock.ReadLock.Using())
      {
        var issue = node.DataValue as IIssueOccurrence;
        if (issue != null)
        {
          issues.Add(issueInfoCache.GetInfo(issue));
          return;
        }

        // A node with no data contributes nothing, and its whole subtree is skipped.
        if (node.DataValue == null) return;

        foreach (var child in node.ChildrenUnsorted)
          CollectIssues(child, issues, issueInfoCache);
      }
    }

    private static ICollection<IIssueInfo> GetAllIssues(IIssueInfoCache issueInfoCache)
    {
      return issueInfoCache.GetAll();
    }

    /// <summary>
    /// Sums CanIgnore over the selected typed nodes; for example, two nodes with 3 and 5 give 8.
    /// The returned property holds the sum computed at this request, and no node list gives 0.
    /// </summary>
    private static IBindable<int> GetCanIgnore([NotNull] IDataContext context)
    {
      var nodes = context.GetData<IList<TreeModelNode>>(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null)
      {
        return new BindableProperty<int>(0);
      }

      return new BindableProperty<int>(nodes.OfType<ISweaLiveTreeNode>().Sum(node => node.CanIgnore.Value));
    }

    /// <summary>
    /// Works like GetCanIgnore but sums Ignored as a double; with no node list the value is 0.
    /// </summary>
    private static IBindable<double> GetIgnored([NotNull] IDataContext context)
    {
      var nodes = context.GetData<IList<TreeModelNode>>(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null)
      {
        return new BindableProperty<double>(0);
      }

      return new BindableProperty<double>(nodes.OfType<ISweaLiveTreeNode>().Sum(node => node.Ignored.Value));
    }
  }
}
