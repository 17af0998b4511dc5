// Stand-in for the platform's descriptor of a tree browser: the model it shows and how, its actions, its navigation and
// its preview; it lives until its lifetime definition is ended; an update tells its views to show it again. It controls
// the older views of a tree model too.
using System;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.UI.PreviewControls.EventsBased;

namespace JetBrains.IDE.TreeBrowser
{
  public abstract class TreeModelBrowserDescriptorBase : JetBrains.UI.TreeView.ITreeViewController
  {
    protected readonly ISolution mySolution;
    protected readonly Lifetime myLifetime;

    protected TreeModelBrowserDescriptorBase(ISolution solution)
    {
      mySolution = solution;
      myLifetime = LifetimeDefinition.Lifetime;
    }

    /// <summary>A descriptor whose views are of the UI application.</summary>
    protected TreeModelBrowserDescriptorBase(ISolution solution, JetBrains.Application.UI.Components.IUIApplication environment) : this(solution)
    {
      Environment = environment;
    }

    public JetBrains.Application.UI.Components.IUIApplication Environment { get; }

    public LifetimeDefinition LifetimeDefinition { get; } = new LifetimeDefinition();

    /// <summary>Whether its views' actions run under the reentrancy guard.</summary>
    public virtual bool GuardActions => false;

    /// <summary>Whether the value is a result that the next and previous result go to: one that can be navigated to.</summary>
    public virtual bool AcceptOccurrence(object value) => value is INavigatable;

    /// <summary>Whether the node matches the quick search's text (the older views' quick search).</summary>
    public virtual bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText) => false;

    public virtual ISolution Solution => mySolution;

    public abstract TreeModel Model { get; }

    public virtual StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => null;

    public virtual string ActionBarID => null;

    public virtual string ContextMenuID => null;

    public virtual bool QuickSearchSupported => false;

    /// <summary>When its views show the quick search box.</summary>
    public virtual QuickSearchVisibilityBehavior QuickSearchVisibilityBehavior => QuickSearchVisibilityBehavior.Always;

    /// <summary>Whether its views preview the code of the node selected.</summary>
    public virtual PreviewSupport PreviewSupport => PreviewSupport.Enabled;

    /// <summary>Lets the descriptor fill its views' action bar; false: the bar is not shown.</summary>
    public virtual bool CustomizeActionBar(JetBrains.Application.UI.ActionSystem.ActionBar.IActionBar bar) => true;

    /// <summary>The view model shown above its tree (e.g. a summary of the results); null for none.</summary>
    public virtual JetBrains.Application.UI.UIAutomation.IAutomation SummaryAutomation => null;

    /// <summary>True for a node that the filter matches; null for one that doesn't, whose children are searched; false for
    /// one that is not searched.</summary>
    public virtual bool? IsQuickSearchAccepted(TreeModelNode modelNode, string filter) => false;

    /// <summary>Whether its views show the node expanded at first.</summary>
    public virtual bool ExpandNodeInitially(TreeModelNode modelNode) => false;

    /// <summary>Fires with each update asked for.</summary>
    public event Action<UpdateKind> Updated;

    public void Update(UpdateKind kind) => Updated?.Invoke(kind);

    public void RequestUpdate(UpdateKind kind, bool isExpand) => Update(kind);

    /// <summary>Collects the results again and shows them.</summary>
    public void RequestUpdate() => Update(UpdateKind.CollectAndUpdate);

    /// <summary>Navigates to a node's value that can be navigated to.</summary>
    public virtual bool Navigate(TreeModelNode node, PopupWindowContextSource windowContext, bool transferFocus,
      TabOptions options = TabOptions.Default) =>
      node.DataValue is INavigatable navigatable && navigatable.Navigate(mySolution, windowContext, transferFocus, options);

    /// <summary>Navigates to a node's value of the older tree models, as to one of the newer.</summary>
    public virtual bool Navigate(JetBrains.TreeModels.TreeModelNode node, PopupWindowContextSource windowContext, bool transferFocus,
      TabOptions options = TabOptions.Default) =>
      node.DataValue is INavigatable navigatable && navigatable.Navigate(mySolution, windowContext, transferFocus, options);

    /// <summary>Null for no preview.</summary>
    public virtual IPreviewControl PreviewCreateControl(Lifetime lifetime) => null;

    public virtual void PreviewUpdate(IPreviewControl previewControl, TreeModelNode modelNode)
    {
    }
  }
}
