// Stand-in for the platform's view of a tree browser's descriptor (the host draws the tree; the view holds what it shows):
// its grid of the model's root nodes, the nodes selected there, the data rules it gives its actions (the descriptor and
// the nodes selected) and the keys bound to actions, run in its data context.
using System.Windows.Controls;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised
{
  public class TreeModelBrowserView : UserControl
  {
    private readonly Lifetime myLifetime;
    private readonly IActionBarManager myActionBarManager;

    public TreeModelBrowserView(Lifetime lifetime, TreeModelBrowserDescriptorBase descriptor, IUIApplication environment,
      IActionBarManager actionBarManager, ResultListManager resultListManager, IWindowsHookManager windowsHookManager,
      IFrameFocusHelper frameFocusHelper)
    {
      Descriptor = descriptor;
      UIApplication = environment;
      myLifetime = lifetime;
      myActionBarManager = actionBarManager;
      GridView = new JetBrains.UI.Controls.TreeGrid.TreeGridView {ItemsSource = descriptor.Model?.Roots};
      Content = GridView;
    }

    /// <summary>The grid of the model's nodes.</summary>
    public JetBrains.UI.Controls.TreeGrid.TreeGridView GridView { get; }

    /// <summary>The nodes selected in the grid.</summary>
    public System.Collections.Generic.IList<JetBrains.Application.UI.TreeModels.TreeModelNode> GetSelectedNodes() =>
      System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<JetBrains.Application.UI.TreeModels.TreeModelNode>(GridView.SelectedItems));

    /// <summary>The rules of the data context that the view's actions run in.</summary>
    public virtual System.Collections.Generic.IEnumerable<JetBrains.Application.DataContext.IDataRule> GetDataRules() =>
      new System.Collections.Generic.List<JetBrains.Application.DataContext.IDataRule>
      {
        new JetBrains.Application.DataContext.DataRule<TreeModelBrowserDescriptorBase>("TreeModelBrowserView.Descriptor",
          JetBrains.Application.UI.TreeBrowser.TreeModelBrowser.TREE_MODEL_DESCRIPTOR, Descriptor),
        new JetBrains.Application.DataContext.DataRule<System.Collections.Generic.IList<JetBrains.Application.UI.TreeModels.TreeModelNode>>(
          "TreeModelBrowserView.SelectedNodes", JetBrains.Application.UI.TreeBrowser.TreeModelBrowser.TREE_MODEL_NODES, context => GetSelectedNodes())
      };

    /// <summary>The key runs the action in the view's data context, when it is available.</summary>
    protected void BindAction<TAction>(System.Windows.Input.Key key) where TAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction =>
      PreviewKeyDown += (sender, args) =>
      {
        if (args.Key != key)
          return;
        var actionManager = myActionBarManager.ActionManager;
        var context = JetBrains.Application.DataContext.DataContextsWithRulesEx.CreateWithDataRules(actionManager.DataContexts, myLifetime, GetDataRules());
        args.Handled = actionManager.Handlers.Evaluate(actionManager.Defs.GetActionDef<TAction>(), context).Execute();
      };

    public TreeModelBrowserDescriptorBase Descriptor { get; }

    protected IUIApplication UIApplication { get; }
  }
}
