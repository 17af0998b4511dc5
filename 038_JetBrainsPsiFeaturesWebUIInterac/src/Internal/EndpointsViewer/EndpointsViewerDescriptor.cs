/*
 * Describes the endpoints viewer tree browser: it supplies the tree model, a presenter for
 * endpoint nodes, an action bar with a refresh and change counter, and a preview pane. Callers
 * replace the whole tree through SetModel, which asks the browser to rebuild and expand it, and
 * they report counts through UpdateCounters. Selecting a node that holds an endpoint queues a
 * read-locked update of the shared preview section model created by PreviewCreateControl.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using System;
  using System.Collections.Generic;
  using JetBrains.Application.Threading;
  using JetBrains.Application.UI.ActionSystem.ActionBar;
  using JetBrains.Application.UI.Actions;
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Application.UI.Actions.MenuGroups;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Controls.TreeView;
  using JetBrains.Application.UI.Controls.Utils;
  using JetBrains.Application.UI.TreeModels;
  using JetBrains.IDE.TreeBrowser;
  using JetBrains.Lifetimes;
  using JetBrains.MelbeTra.Feature.Services.Tree;
  using JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement;
  using JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Files;
  using JetBrains.MelbeTra.Psi.Modules;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.UI.RichText;
  using JetBrains.UI.PreviewControls.EventsBased;

  public class EndpointsViewerDescriptor : TreeModelBrowserDescriptor, ITreeViewControllerWithPreview
  {
    private readonly IShellLocks myShellLocks;
    /// <summary>
    /// Callback handed to each preview control and invoked with the node the user double-clicks
    /// there.
    /// </summary>
    private readonly Action<TreeModelNode> myOnNavigateFromPreview;
    /// <summary>
    /// Starts empty and is replaced as a whole by SetModel rather than mutated.
    /// </summary>
    private TreeSimpleModel myModel;
    private readonly EndpointsViewerTreeNodePresenter myPresenter;
    /// <summary>
    /// Created by PreviewCreateControl and cleared by the private PreviewUpdate, so a preview
    /// control must exist before any preview update runs.
    /// </summary>
    private TreeSectionModel myPreviewModel;

    public EndpointsViewerDescriptor(IShellLocks shellLocks, ISolution solution, IUIApplication uiApplication, 
      IActionManager actionManager, Action<TreeModelNode> onNavigateFromPreview)
      : base(solution, uiApplication, actionManager)
    {
      myShellLocks = shellLocks;
      myOnNavigateFromPreview = onNavigateFromPreview;
      myModel = new TreeSimpleModel();
      myPresenter = new EndpointsViewerTreeNodePresenter();
    }

    public override string ActionBarID
    {
      get { return "EndpointsViewer.ActionBar"; }
    }

    /// <summary>
    /// Appends a separator, the counter text block and another separator at the end of the bar
    /// (order int.MaxValue), then returns true.
    /// </summary>
    public override bool CustomizeActionBar(IActionBar bar)
    {
      ActionBarInjectEx.InjectSeparator(bar, int.MaxValue);
      myRefreshesCountTextBlock = new System.Windows.Controls.TextBlock() { Text = "" };
      bar.InjectCustom(int.MaxValue, myRefreshesCountTextBlock);
      ActionBarInjectEx.InjectSeparator(bar, int.MaxValue);
      return true;
    }

    private System.Windows.Controls.TextBlock myRefreshesCountTextBlock;

    /// <summary>
    /// Needs CustomizeActionBar to have created the text block first. Example: (3, 7) shows
    /// "Refreshes: 3, Changes: 7".
    /// </summary>
    public void UpdateCounters(int refreshesCount, int catchedChangesCount)
    {
      myRefreshesCountTextBlock.Text = string.Format("Refreshes: {0}, Changes: {1}", refreshesCount, catchedChangesCount);
    }

    public override bool ExpandNodeInitially(TreeModelNode modelNode)
    {
      return true;
    }

    public void SetModel(TreeSimpleModel model)
    {
      myModel = model;
      // Requests a table-level update with expansion, so the new tree is redrawn and opened
      // according to ExpandNodeInitially, which expands every node.
      RequestUpdate(UpdateKind.Table, isExpand: true);
    }

    public override TreeModel Model
    {
      get { return myModel; }
    }

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter
    {
      get { return myPresenter; }
    }

    public PreviewSupport PreviewSupport
    {
      get { return PreviewSupport.Automation; }
    }

    public IPreviewControl PreviewCreateControl(Lifetime lifetime)
    {
      myPreviewModel = new TreeSectionModel();
      myPreviewModel.Sections = new List<TreeSection>();
      var controller = new TreeViewController { RootNodesCollapsable = false }; 
      
      return new EndpointsViewerPreviewControl(myLifetime, new TreeModelBrowserPresenter(), myPreviewModel, controller, myOnNavigateFromPreview);
    }
    
    public void PreviewUpdate(IPreviewControl previewControl, TreeModelNode modelNode)
    {
      // Nodes with null data or data that is not an endpoint node leave the preview unchanged.
      if (modelNode?.DataValue is not IEndpointsTreeNode endpointsTreeNode) return;
      
      // The preview model is touched only inside a queued read lock, not directly on the calling
      // thread.
      IShellLocksEx.QueueReadLock(myShellLocks, "EndpointsViewer.UpdatePreview", () => PreviewUpdate(endpointsTreeNode));
    }

    private void PreviewUpdate(IEndpointsTreeNode endpointsTreeNode)
    {
      myPreviewModel.Sections.Clear();
      myPreviewModel.Update();
    }
  }
}
