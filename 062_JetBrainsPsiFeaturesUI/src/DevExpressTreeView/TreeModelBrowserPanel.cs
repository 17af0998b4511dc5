/*
 * A WinForms browser panel that hosts a tree model view, turns node activation into navigation,
 * steps through accepted occurrences for the result-list next and previous commands, shows context
 * menus and publishes data rules about the tree. The view is created only in CreateTree. Members
 * that dereference myTreeView directly assume that CreateTree has already run, while the data
 * rules check for null. Next and previous stepping happens in two stages. A CanGo walk first
 * decides whether an action is offered at all. The returned action then moves focus with the
 * view's filtered iterators under a read lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.CrossFramework;
using JetBrains.Application.UI.TreeModels;
using JetBrains.CommonControls;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.TreeModels;
using JetBrains.UI;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.UI.TreeView;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using JetBrains.Ide.TreeBrowser;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// This class is a base class for panel for tree model based browser
  /// <p>browsers based on this class are similar to plain Microsoft TreeView browser</p>
  /// </summary>
  public class TreeModelBrowserPanel : TreeModelBrowserPanelImpl, IDataRuleProvider, ITreePanelActions,
                                       IResultListHandler, ITreeViewCellPresentationsProvider
  {
    /// <summary>
    /// Receives this panel and the model and must return a view. CreateView asserts that the result
    /// is non-null.
    /// </summary>
    readonly Func<TreeModelBrowserPanel, TreeModel, TreeModelPresentableView> myTreeFactory;
    /// <summary>
    /// Built once in the constructor. Both the Rules property and IDataRuleProvider.GetDataRules
    /// return this same list.
    /// </summary>
    readonly IList<IDataRule> myDataRules;

    /// <summary>
    /// Null until CreateTree assigns it.
    /// </summary>
    TreeModelPresentableView myTreeView;
    /// <summary>
    /// Kept separately so that a scheme set before the view exists is still applied when CreateTree
    /// runs.
    /// </summary>
    TreeModelViewColorScheme myTreeViewColorScheme;

    /// <summary>
    /// When this is null, OnContextMenuRequested returns without showing a menu.
    /// </summary>
    [CanBeNull]
    readonly ActionBarManager myActionBarManager;
    /// <summary>
    /// Bound to the panel's lifetime. NavigateNode fires its ItemExecuted signal on every
    /// activation.
    /// </summary>
    readonly UIResultListPublisherAutomation myResultListPublisherAutomation;

    protected TreeModelBrowserPanel([NotNull] Func<TreeModelBrowserPanel, TreeModel, TreeModelPresentableView> treeFactory, [NotNull] TreeModelBrowserDescriptorBase descriptor, [NotNull] IUIApplication environment, ActionBarManager actionBarManager, ResultListManager resultListManager, IWindowsHookManager hookman)
      : base(descriptor, environment, actionBarManager)
    {
      myActionBarManager = actionBarManager;
      myTreeFactory = treeFactory;
      myResultListPublisherAutomation = new UIResultListPublisherAutomation(myLifetime, resultListManager, this);
      UIResultListPublisherBehavior.BindToWinForms(myLifetime, myResultListPublisherAutomation, this, hookman, environment);
      // The tree view rules are lambdas, so they read myTreeView when the data is queried, not
      // now, when it is still null. The node rules yield null until a view exists.
      IList<IDataRule> rule = DataRules
        .AddRule("InTreeModelBrowserPanel", TreeModelBrowser.TREE_MODEL_DESCRIPTOR, Descriptor)
        .AddRule("InTreeModelBrowserPanel", TreeModelBrowserX.TREE_MODEL_VIEW, ctx => myTreeView)
        .AddRule("InTreeModelBrowserPanel", TreeModelBrowser.TREE_ACTIONS, this)
        .AddRule("InTreeModelBrowserPanel", TreeModelBrowser.NAVIGATE_OCCURRENCE_PROVIDER, this)
        .AddRule("InTreeModelBrowserPanel", TreeModelBrowserX.TREE_MODEL_VIEW_NODES, ctx=> (myTreeView==null) ? null : GetViewNodes(ctx) );
      // The model nodes are the view nodes from GetViewNodes mapped through ToModel. Their order
      // follows the view nodes.
      myDataRules = rule.AddRule("InTreeModelBrowserPanel", TreeModelBrowser.TREE_MODEL_NODES,
        ctx => (myTreeView == null) ? null :
                                      GetViewNodes(ctx).Select(viewNode => viewNode.ToModel()).ToList())
        .AddRule("InTreeModelBrowserPanel", TreeModelBrowser.TREE_VIEW_CELL_PRESENTATIONS_PROVIDER,
                 this);
    }


    /// <summary>
    /// Uses the descriptor's own CreateView method as the view factory.
    /// </summary>
    public TreeModelBrowserPanel(TreeModelBrowserDescriptor descriptor, IUIApplication environment,
                                 ActionBarManager actionBarManager, ResultListManager resultListManager,
                                 IWindowsHookManager windowsHookManager )
      : this(descriptor.CreateView, descriptor, environment, actionBarManager, resultListManager, windowsHookManager)
    {
    }

    public TreeModelView TreeModelView
    {
      get
      {
        return myTreeView;
      }
    }

    protected IList<IDataRule> Rules
    {
      get { return myDataRules; }
    }

    public TreeModelViewColorScheme TreeModelViewColorScheme
    {
      get { return myTreeViewColorScheme; }
      // Stores the value first, so that CreateTree can apply it later if the view does not exist
      // yet.
      set
      {
        myTreeViewColorScheme = value;
        if (TreeModelView != null)
        {
          TreeModelView.ColorScheme = value;
        }
      }
    }

    /// <summary>
    /// Dereferences myTreeView, so it requires CreateTree to have run.
    /// </summary>
    protected sealed override void UpdateAllNodesPresentation()
    {
      myTreeView.UpdateAllNodesPresentation();
    }

    protected sealed override void ReplaceModel(TreeModel treeModel)
    {
      myTreeView.Model = treeModel;
    }

    protected override Control CreateTree()
    {
      // The view is built from the panel's current TreeModel through the virtual CreateView, which
      // by default delegates to myTreeFactory.
      myTreeView = CreateView(TreeModel);
      Assertion.Assert(myTreeView != null, "Browser should create a view");
      myTreeView.Controller = Descriptor;
      myTreeView.Presenter = GetPresenter();
      // Nodes of type TreeSection and TreeSeparator get dedicated presenters instead of the
      // general presenter from GetPresenter.
      myTreeView.CustomPresenters.Add(typeof(TreeSection), new LargeSectionNodePresenter(Environment));
      myTreeView.CustomPresenters.Add(typeof(TreeSeparator), new SeparatorNodePresenter(Environment));

      myTreeView.Dock = DockStyle.Fill;
      myTreeView.MinimumRowHeight = 16;
      myTreeView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      Margin = new Padding(0);
      Padding = new Padding(0);
      myTreeView.FocusedNodeChanged += (o, args) => OnFocusedNodeChanged(args);
      myTreeView.Navigate += NavigateNode;
      myTreeView.ContextMenuRequested += OnContextMenuRequested;
      // Applies any scheme that was set through the property before the view existed.
      myTreeView.ColorScheme = TreeModelViewColorScheme;
      // The subclass hook runs after all defaults and handlers are set, so it can override any of
      // them.
      CustomizeTreeView(myTreeView);
      return myTreeView;
    }

    protected virtual void CustomizeTreeView(TreeModelPresentableView treeModelView)
    {
    }

    [NotNull]
    protected virtual TreeModelPresentableView CreateView(TreeModel model)
    {
      TreeModelPresentableView treeModelView = myTreeFactory(this, model);
      Assertion.Assert(treeModelView != null, "Factory should create a view");
      return treeModelView;
    }

    /// <summary>
    /// ItemExecuted fires before navigation, whether or not navigation succeeds. When the
    /// controller guards actions, navigation runs through the reentrancy guard, and the event is
    /// marked handled only if Navigate returns true.
    /// </summary>
    void NavigateNode(object sender, TreeModelView.TreeModelViewNavigateEventArgs e)
    {
      myResultListPublisherAutomation.ItemExecuted.Fire();
      e.Handled = e.ViewNode.TreeModelView.Controller.GuardActions
                    ? NavigateGuarded(e.ViewNode.ToModel(), e.TransferFocus)
                    : Navigate(e.ViewNode.ToModel(), e.TransferFocus);
    }

    /// <summary>
    /// Called before moving to the next or previous location
    /// </summary>
    protected virtual void BeforeMovePrevNext()
    {
    }

    Action IResultListHandler.GoToNextLocation(Lifetime lifetimeExec, IDataContext context, ActionPresentation presentation)
    {
      // Stepping starts from the focused node, or from the first node when nothing is focused.
      TreeModelViewNode viewNode = myTreeView.FocusedNode ?? myTreeView.FirstNode;
      if (viewNode == null || !GoToNextLocation_CanGo(viewNode))
      {
        // Returns null when the tree is empty or the CanGo walk finds no accepted node ahead.
        return null;
      }

// MelbeTra disable AccessToModifiedClosureWarning
      return () =>
             context.GetComponent<IShellLocks>().ExecuteWithReadLock(() =>
                                                                     {
                                                                       BeforeMovePrevNext();

                                                                       // The lambda reassigns the captured viewNode, so
                                                                       // each further run of the same action continues from
                                                                       // the node it last reached.
                                                                       viewNode = GetNextNode(viewNode);
                                                                       if (viewNode == null)
                                                                       {
                                                                         return;
                                                                       }

                                                                       myTreeView.FocusedNode = viewNode;
                                                                       // When the panel has focus and a preview is showing,
                                                                       // moving focus alone is enough. Otherwise the node
                                                                       // is opened explicitly.
                                                                       if (!ContainsFocus || !PreviewVisible)
                                                                       {
                                                                         Navigate(viewNode.ToModel(), transferFocus: true, options: TabOptions.KeepNotPreview);
                                                                       }
                                                                     });
    }

    /// <summary>
    /// Walks in pre-order from the start node, moving before each test, so the start node itself is
    /// never accepted. A node that reports children but has none loaded yields true optimistically,
    /// because its content cannot be inspected. Example: from leaf A with next sibling B, the walk
    /// moves to B and returns AcceptOccurrence(B) if it holds.
    /// </summary>
    bool GoToNextLocation_CanGo(TreeModelViewNode viewNode)
    {
      do
      {
        if (viewNode.HasChildren)
        {
          if (viewNode.Nodes.Count == 0)
          {
            return true;
          }
          // The continue jumps to the loop condition, so the first child is tested before the walk
          // goes deeper.
          viewNode = (TreeModelViewNode) viewNode.FirstNode;
          continue;
        }

        // Climbs to the nearest ancestor that has a next sibling. Running past the root leaves
        // null, which ends the walk with false.
        while (viewNode != null && viewNode.NextNode == null)
        {
          viewNode = (TreeModelViewNode) viewNode.ParentNode;
        }

        if (viewNode != null)
        {
          viewNode = (TreeModelViewNode) viewNode.NextNode;
        }
      }
      while (viewNode != null && !AcceptOccurrence(viewNode));

      return viewNode != null;
    }

    Action IResultListHandler.GoToPrevLocation(Lifetime lifetimeExec, IDataContext context, ActionPresentation presentation)
    {
      TreeModelViewNode viewNode = myTreeView.FocusedNode ?? myTreeView.FirstNode;
      if (viewNode == null || !GoToPrevLocation_CanGo(viewNode))
      {
        return null;
      }

      return () =>
             context.GetComponent<IShellLocks>().ExecuteWithReadLock(() =>
                                                                     {
                                                                       BeforeMovePrevNext();

                                                                       viewNode = GetPrevNode(viewNode);
                                                                       if (viewNode == null)
                                                                       {
                                                                         return;
                                                                       }

                                                                       myTreeView.FocusedNode = viewNode;
                                                                       if (!ContainsFocus || !PreviewVisible)
                                                                       {
                                                                         Navigate(viewNode.ToModel(), transferFocus: true, options: TabOptions.KeepNotPreview);
                                                                       }
                                                                     });
      // MelbeTra restore AccessToModifiedClosureWarning
    }

    /// <summary>
    /// The mirror of the forward walk. Without a previous sibling it steps up to the parent, which
    /// is itself tested. Otherwise it moves to the previous sibling's deepest last descendant.
    /// Unloaded children again yield true. Reaching beyond the root returns false.
    /// </summary>
    bool GoToPrevLocation_CanGo(TreeModelViewNode viewNode)
    {
      do
      {
        if (viewNode.PrevNode == null)
        {
          viewNode = (TreeModelViewNode)viewNode.ParentNode;
        }
        else
        {
          viewNode = (TreeModelViewNode)viewNode.PrevNode;

          while (viewNode.HasChildren)
          {
            if (viewNode.Nodes.Count == 0)
            {
              return true;
            }
            viewNode = (TreeModelViewNode)viewNode.LastNode;
          }
        }
      }
      while (viewNode != null && !AcceptOccurrence(viewNode));

      return viewNode != null;
    }


    /// <summary>
    /// If the guard does not run the lambda, result keeps its initial false.
    /// </summary>
    private bool NavigateGuarded(TreeModelNode node, bool transferFocus)
    {
      var result = false;
      Environment.Threading.ReentrancyGuard.TryExecute("TMV.OnNavigate", () => result = Navigate(node, transferFocus));
      return result;
    }

    protected virtual bool Navigate(TreeModelNode node, bool transferFocus, TabOptions options = TabOptions.Default)
    {
      // The view's window context is passed so that the descriptor can open the target relative to
      // this tree's window.
      return Descriptor.Navigate(node, myTreeView.GetWindowContext(), transferFocus, options);
    }

    private TreeModelViewNode GetNextNode(TreeModelViewNode viewNode)
    {
      IEnumerable<TreeModelViewNode> nodes = myTreeView.IterateForward(AcceptOccurrence, viewNode);
      // Skips the start node in case the iterator yields it first. Returns null when no further
      // accepted node exists.
      return nodes.FirstOrDefault(currentViewNode => currentViewNode != viewNode);
    }

    private bool AcceptOccurrence(TreeModelViewNode viewNode)
    {
      // The descriptor decides acceptance from the data value of the model node behind the view
      // node.
      return Descriptor.AcceptOccurrence(viewNode.ToModel().DataValue);
    }

    private TreeModelViewNode GetPrevNode(TreeModelViewNode node)
    {
      IEnumerable<TreeModelViewNode> nodes = myTreeView.IterateBackwards(AcceptOccurrence, node);
      return nodes.FirstOrDefault(currentViewNode => currentViewNode != node);
    }

    IEnumerable<IDataRule> IDataRuleProvider.GetDataRules()
    {
      return myDataRules;
    }

    /// <summary>
    /// When the context carries a screen point, the node under it takes precedence. No node gives
    /// an empty list, an unselected node gives just that node, and a selected node falls through to
    /// the whole selection. Without a point, the result is the current selection.
    /// </summary>
    IList<TreeModelViewNode> GetViewNodes(IDataContext context)
    {
      var screenPoint = context.GetData(ApplicationDataConstants.ScreenPoint);
      if (screenPoint != null)
      {
        // The screen point is converted to a WinForms point and then into the view's client
        // coordinates before hit-testing.
        TreeModelViewNode node = myTreeView.PointToNode(myTreeView.PointToClient(screenPoint.Value.ToWinFormsPoint96()));
        if (node == null)
        {
          return EmptyList<TreeModelViewNode>.InstanceList;
        }
        if (!node.Selected)
        {
          return new[] { node };
        }
      }

      var treeModelViewNodeList = new List<TreeModelViewNode>();
      foreach (TreeModelViewNode selectedViewNode in myTreeView.Selection)
      {
        // Null entries in the selection are dropped. They are logged only in internal mode.
        if (selectedViewNode != null)
        {
          treeModelViewNodeList.Add(selectedViewNode);  
        }
        else if (Environment.IsInternalMode)
        {
          Logger.Fail("GetViewNodes: Null node in selection");  
        }
      }

      return treeModelViewNodeList;
    }

    /// <summary>
    /// The menu appears only when the action bar manager exists, a target node exists and the
    /// descriptor names a non-empty menu. The local copy is what the queued lambda captures.
    /// </summary>
    void OnContextMenuRequested(object sender, ContextMenuEventArgs e)
    {
      ActionBarManager actionBarManager = myActionBarManager;
      if (actionBarManager == null)
      {
        return;
      }

      Point menuPosition;
      if (e.MouseEvent)
      {
        TreeModelViewNode viewNode = myTreeView.PointToNode(e.Location);
        if (viewNode == null)
        {
          return;
        }
        // Right-clicking an unselected node focuses it, so the menu applies to that node rather
        // than to the previous selection.
        if (!viewNode.Selected)
        {
          myTreeView.FocusedNode = viewNode;
        }
        menuPosition = e.Location;
      } else
      {
        TreeModelViewNode focusedNode = myTreeView.FocusedNode;
        if (focusedNode == null)
        {
          return;
        }
        // For keyboard requests the menu goes just below the focused node, falling back to the
        // panel's Bounds when the node has no bounds. Example: a node at (10, 40) that is 16 high
        // puts the menu at (10, 56).
        Rectangle rectangle = myTreeView.GetNodeBounds(focusedNode) ?? Bounds;
        menuPosition = rectangle.Location + new Size(0, rectangle.Height);
      }

      // The menu is shown under a read lock. ExecuteOrQueueReadLock may defer this when the lock
      // cannot be taken at once.
      Environment.ShellLocks.ExecuteOrQueueReadLock("OnContextMenuRequested", () =>
                                                                      {
                                                                        string menuId = Descriptor.ContextMenuID;
                                                                        if (string.IsNullOrEmpty(menuId))
                                                                        {
                                                                          return;
                                                                        }
                                                                        actionBarManager.ShowPopupMenuInWinFormsControl(myLifetime, Environment.Threading, myTreeView, myTreeView, menuId, menuPosition);
                                                                      });
    }

    /// <summary>
    /// Expand all the tree nodes that display expanded state
    /// </summary>
    public void ExpandAll()
    {
      TreeModelView.ExpandAll();
    }

    /// <summary>
    /// Collapse all the tree nodes
    /// </summary>
    public void CollapseAll()
    {
      TreeModelView.CollapseAll();
    }

    public void FocusOn(TreeModelNode node)
    {
      if (node != null)
      {
        // Converts the model node to its view node before focusing it. A null node is ignored.
        TreeModelView.FocusedNode = TreeModelView.EnsureModelToView(node);
      }
    }

    public bool HasActiveViewEditor()
    {
      return TreeModelView.ActiveEditor != null;
    }

    protected override TreeModelNode SelectedModel()
    {
      // Null when no node is focused.
      return myTreeView.FocusedNode.IfNotNull(a => a.ToModel());
    }

    public IPresentableItem[] GetCellPresentations(TreeModelNode treeModelNode)
    {
      // A fresh item is filled by the view's presenter in the Normal state and returned as the
      // only cell.
      var presentableItem = new PresentableItem();
      myTreeView.Presenter.UpdateItem(treeModelNode, presentableItem, PresentationState.Normal);
      return new IPresentableItem[] { presentableItem };
    }
  }
}
