/*
 * A WPF counterpart of the tree browser panel. It builds a TreeModelPresentableViewWPF and wraps
 * it in a JetElementHost, so the base class still receives a WinForms Control. Data rules come
 * from the view itself, plus TREE_ACTIONS pointing at this panel, and they are rebuilt on every
 * request. Navigation and context menus are forwarded to the descriptor, honoring its GuardActions
 * setting.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.CrossFramework;
using JetBrains.IDE.TreeBrowser;
using JetBrains.TreeModels;
using JetBrains.UI;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.UI.Avalon.TreeListView;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.CrossFramework.WPF;
using JetBrains.Util;
using System;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class TreeModelBrowserPanelWPF : TreeModelBrowserPanelImpl, 
                                              ITreePanelActions,
                                              IDataRuleProvider
  {
    readonly IActionBarManager myActionBarManager;
    TreeModelPresentableViewWPF myTreeView;
    readonly IWindowsHookManager myWindowsHookManager;

    public TreeModelBrowserPanelWPF(TreeModelBrowserDescriptorBase descriptor
      , IUIApplication environment
      , IActionBarManager actionBarManager
      , IWindowsHookManager hookman
      ) : base(descriptor, environment, actionBarManager)
    {
      myActionBarManager = actionBarManager;
      myWindowsHookManager = hookman;
    }

    public TreeModelPresentableViewWPF TreeModelView
    {
      get { return myTreeView; }
    }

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
      // The view is built from Descriptor.Model, not from the panel's TreeModel.
      myTreeView = CreateView();
      Assertion.Assert(myTreeView != null, "Browser should create a view");
      myTreeView.Presenter = GetPresenter();
      myTreeView.CustomPresenters.Add(typeof(TreeSection), new LargeSectionNodePresenter(Environment));
      myTreeView.CustomPresenters.Add(typeof(TreeSeparator), new SeparatorNodePresenter(Environment));

      myTreeView.FocusedNodeChanged += (o, args) => OnFocusedNodeChanged(args);
      myTreeView.Navigate += NavigateNode;
      myTreeView.ContextMenuRequested += OnContextMenuRequested;
      CustomizeTreeView(myTreeView);

      // The WPF view is hosted inside a docked WinForms element host, because CreateTree must
      // return a Control.
      return new JetElementHost(myTreeView) { Dock = DockStyle.Fill };
    }

    /// <summary>
    /// Builds a new list on each call. AddRules dereferences myTreeView, so CreateTree must have
    /// run first.
    /// </summary>
    public IEnumerable<IDataRule> GetDataRules()
    {
      return AddRules(new List<IDataRule>());
    }

    IEnumerable<IDataRule> AddRules(IList<IDataRule> rules)
    {
      return myTreeView.AddDataRules(rules).AddRule("TreeModelBrowserPanelWPF", TreeModelBrowser.TREE_ACTIONS, this);
    }


    protected virtual void CustomizeTreeView(TreeModelPresentableViewWPF treeModelView)
    {
    }

    [NotNull]
    protected virtual TreeModelPresentableViewWPF CreateView()
    {
      // Uses the action manager of myActionBarManager, so this default requires a non-null action
      // bar manager.
      return new TreeModelPresentableViewWPF(Descriptor.Model, Descriptor, Environment, myActionBarManager.ActionManager, myWindowsHookManager);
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
      TreeModelView.FocusOn(node);
    }

    private void OnContextMenuRequested(TreeModelPresentableViewWPF tree, ContextMenuRequestArgs args)
    {
      var actionBarManager = myActionBarManager;
      if (actionBarManager == null)
      {
        return;
      }
      // The menu is shown under a read lock. Nothing is shown when the descriptor has no menu ID.
      // The position is relative to the sender element.
      Action action =
        () => Environment.ShellLocks.ExecuteWithReadLock(() =>
                                                      {
                                                        string menuId = Descriptor.ContextMenuID;
                                                        if (String.IsNullOrEmpty(menuId))
                                                          return;
                                                        actionBarManager.ShowPopupMenuInAvalonElement(myLifetime, Environment.Threading, myTreeView, menuId, args.LocationRelativeToSender);
                                                      });

      // When actions are guarded, the reentrancy guard runs the action now or queues it for later.
      if (!Descriptor.GuardActions)
      {
        action();
      }
      else
      {
        Environment.Threading.ReentrancyGuard.ExecuteOrQueue("GuardedExecute", action);
      }
    }

    /// <summary>
    /// The activated object must be a TreeModelNode. For guarded descriptors this asserts that the
    /// guard is already held rather than acquiring it.
    /// </summary>
    private void NavigateNode(object sender, ItemActivatedArgs args)
    {
      var treeModelNode = args.SourceObject as TreeModelNode;
      Assertion.Assert(treeModelNode != null, "treeModelNode!=null");
      if (Descriptor.GuardActions)
      {
        Environment.Threading.ReentrancyGuard.AssertGuarded();
      }
      // Focus is transferred only when the modifiers equal exactly Control. With Ctrl+Shift, for
      // example, the comparison is false.
      args.Handled = Navigate(treeModelNode, args.ModifierKeys == System.Windows.Input.ModifierKeys.Control);
    }

    protected virtual bool Navigate(TreeModelNode node, bool transferFocus)
    {
      return Descriptor.Navigate(node, myTreeView.WindowContextSource, transferFocus);
    }

    protected override TreeModelNode SelectedModel()
    {
      // Delegates entirely to the view's own notion of the selected model.
      return myTreeView.SelectedModel;
    }
  }
}
