/*
 * Describes the build results tree for the tree browser and handles navigation and preview for its
 * nodes. The constructor builds a BuilderTreeModel with its presenter, its filter and a throttled
 * node factory, and resets every node whenever the change tracker fires. Navigate opens the source
 * location of a build event, or reveals the project of a project node in the solution explorer,
 * and then defers to the base class. PreviewUpdate shows the project event panel for project nodes
 * and streams that project's messages into a log view model. Each call gets a fresh lifetime from
 * SequentialLifetimes, which ends the subscription made for the previous selection.
 */
using System;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.PreviewControls.EventsBased;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public partial class BuilderTreeDescriptor : LiveTreeModelBrowserDescriptor
  {
    [NotNull]private readonly IShellLocks myLocks;
    [NotNull]private readonly IActionBarManager myActionBarManager;

    [NotNull]private readonly GroupingManager myGroupingManager;
    [NotNull]private readonly IViewableProjectMesssages myViewableProjectMesssages;

    [NotNull]private readonly ProjectIdFactory myProjectIdFactory;

    [CanBeNull]private readonly ISolutionExplorer mySolutionExplorer;
    /// <summary>
    /// Runs after the project has been revealed in the solution explorer from Navigate.
    /// </summary>
    [NotNull]private readonly Action myShowAction;

    [NotNull]
    public Lifetime SolutionLifetime { get; }
    public BuilderTreeModel BuilderTreeModel { get; }
    public ISimpleSignal RefreshTree { get; }

    
    public BuilderTreeDescriptor([NotNull]Lifetime lifetime,
      [NotNull]ISolution solution,
      [NotNull]DocumentManager documentManager,
      [NotNull]IShellLocks locks,
      [NotNull]IFreeThreadedThrottlingGroupingEventFactory throttlingGroupingEventFactory,
      ITextControlManager textControlManager,
      IIdeInMemoryDocumentFactory ideInMemoryDocumentFactory,
      IRunningDocuments runningDocuments,
      IDocumentMarkupManager documentMarkupManager,
      [NotNull]IActionBarManager actionBarManager,
      [NotNull]GroupingManager groupingManager,
      [NotNull]IViewableProjectMesssages viewableProjectMesssages,
      [NotNull]ProjectIdFactory projectIdFactory,
      [NotNull]BuilderTreeFilterStorage builderTreeFilterStorage,
      [NotNull]ISimpleSignal onRefresh,
      [CanBeNull]ISolutionExplorer solutionExplorer,
      BuilderFolderIconsManager builderFolderIconsManager,
      IBuilderTreeChangeTracker changeTracker, [NotNull] Action showAction) : base(solution)
    {
      SolutionLifetime = lifetime;
      myLocks = locks;
      myActionBarManager = actionBarManager;
      myGroupingManager = groupingManager;
      myViewableProjectMesssages = viewableProjectMesssages;
      myProjectIdFactory = projectIdFactory;
      mySolutionExplorer = solutionExplorer;
      myShowAction = showAction;
      // Terminates LifetimeDefinition when the solution lifetime ends, so everything bound to it
      // ends together with the solution.
      lifetime.AddAction(() =>
      {
        LifetimeDefinition.Terminate();
      });
      // Each Next call ends the previous lifetime; PreviewUpdate uses this so only the selected
      // node keeps a message subscription.
      myLifetimes = new SequentialLifetimes(lifetime);

      myProjectLogViewModel = new ProjectLogViewModel(lifetime, locks, textControlManager,
        ideInMemoryDocumentFactory, documentMarkupManager, runningDocuments);
      var presenter = new BuilderTreePresenter();
      RefreshTree = onRefresh;
      // The filter shares RwLock and the refresh signal with the model, so filter changes are
      // applied under the same lock the tree uses.
      var filter =
        new BuilderTreeFilter(lifetime, locks, builderTreeFilterStorage, RwLock, onRefresh);
      BuilderTreeModel = new BuilderTreeModel(myLifetime, solution, locks, documentManager,
        builderFolderIconsManager, locks, RwLock
        , presenter, filter, solution.GetComponent<NodeChildrenUpdaterFactoryForRichTextLiveModelHolder>().CreateFactory());

      // The node factory is assigned after the model exists because it needs the model and the
      // model's read lock for its throttled grouping events.
      BuilderTreeModel.Factory = new BuilderLiveTreeModelNodeFactory(BuilderTreeModel,
        throttlingGroupingEventFactory.Create(lifetime, BuilderTreeModel.Lock.ReadLock));

      myShowProjectEventPanel = new Property<bool>(lifetime, "Show project builde events");

      // Any change reported by the tracker rebuilds every node, not just the changed ones.
      changeTracker.Changed.Advise(lifetime, () =>
      {
        BuilderTreeModel.ResetAllNodes();
      });
    }

    public override string ContextMenuID
    {
      get { return myActionBarManager.ActionManager.Defs.GetActionDef<ProjectEleementBuildStateContextMenuActionGroup>().ActionId; }
    }

    public override string ActionBarID
    {
      get { return myActionBarManager.ActionManager.Defs.GetActionDef<BuildResultsActionBar>().ActionId; }
    }

    /// <summary>
    /// Descriptor provider groupings for the <see cref="LiveTreeModel"/>
    /// </summary>
    protected override LiveTreeModelGrouping<object>[] Groupings => myGroupingManager.GetLiveGroupings<IBuilderTreeNodeValue,
                object>(this)
              .ToArray();

    /// <summary>
    /// Whether quick search is supported by this model
    /// </summary>
    public override bool QuickSearchSupported
    {
      get { return true; }
    }

    /// <summary>
    /// Model used by the descriptor
    /// </summary>
    public override TreeModel Model
    {
      get { return BuilderTreeModel; }
    }

    public override bool Navigate(TreeModelNode node,
      PopupWindowContextSource windowContext,
      bool transferFocus,
      TabOptions options = TabOptions.Default)
    {
      var buildResultsNode = node.DataValue as BuildEventNodeValue;
      if (buildResultsNode != null)
      {
        // Default options are turned into an explicit focus choice: Unknown when focus should
        // move, DoNotTransferFocus otherwise.
        if (options == TabOptions.Default)
          options = transferFocus ? TabOptions.Unknown : TabOptions.DoNotTransferFocus;

        var file = buildResultsNode.File;
        // An event with no file or with an invalid range cannot be opened, so false is returned
        // without trying the base navigation.
        if (file == null)
          return false;

        if (!buildResultsNode.TextRange.IsValid)
          return false;

        // Tries each source file of the document under a read lock and stops at the first that
        // navigates; if none succeeds, the code falls through to the project check and then to
        // base.Navigate.
        foreach (var sourceFile in file.ToSourceFiles())
        {
          using (mySolution.Locks.UsingReadLock())
          {
            if (sourceFile.Navigate(buildResultsNode.TextRange, transferFocus, options, windowContext))
            {
              return true;
            }
          }
        }
      }

      var nodeValue = node.DataValue as ProjectBuildNodeValue;
      if (nodeValue != null)
      {
        // Without a solution explorer, project nodes cannot be located, so false is returned.
        if (mySolutionExplorer == null)
          return false;

        var viewModel = nodeValue.ViewModel.Value;
        if (viewModel == null)
          return false;

        var project = viewModel.Project;

        // The explorer is shown at once, and the project is selected later in a queued read lock.
        // The project is checked for validity there because it may have been removed before the
        // action runs. The method does not wait for the queued action; it goes straight on to
        // base.Navigate.
        mySolutionExplorer.ShowInSolutionExplorer();
        myLocks.QueueReadLock(myLifetime, "Location in solution explorer", () =>
        {
          if (!project.IsValid())
            return;
          mySolutionExplorer.ShowInSolutionExplorer(project);
          myShowAction();
        });
      }

      return base.Navigate(node, windowContext, transferFocus, options);
    }

    /// <summary>
    /// Base preview panel, created in PreviewCreateControl and reused by PreviewUpdate for nodes
    /// that are not project nodes; PreviewCreateControl must run before PreviewUpdate.
    /// </summary>
    private IPreviewControl myPreviewCodePanel;

    private ProjectLogViewModel myProjectLogViewModel;

    private Property<bool> myShowProjectEventPanel;

    private SequentialLifetimes myLifetimes;

    public partial class BuilderTreePreviewControl : System.Windows.Controls.Grid, IPreviewControl
    {
      IAutomation IPreviewControl.PreviewPanelContent
      {
        get { return new AutomationWrapper(this); }
      }
    }

    public override IPreviewControl PreviewCreateControl(Lifetimes.Lifetime lifetime)
    {
      using (ReadLockCookie.Create())
      {
        myPreviewCodePanel =  base.PreviewCreateControl(lifetime);
        // The caller gets the wrapper grid, not the base panel stored above.
        return new BuilderTreePreviewControl(this);
      }
    }

    public override void PreviewUpdate(IPreviewControl previewControl, TreeModelNode modelNode)
    {
      // Next is called before any check, so every selection change, including an empty one, ends
      // the previous message subscription.
      var lt = myLifetimes.Next();
      if (modelNode == null)
      {
        // An empty selection hides the project event panel and falls back to the base code
        // preview.
        myShowProjectEventPanel.Value = false;
        base.PreviewUpdate(myPreviewCodePanel, modelNode);
        return;
      }

      var nodeValue = modelNode.DataValue as ProjectBuildNodeValue;
      if (nodeValue == null)
      {
        myShowProjectEventPanel.Value = false;
        base.PreviewUpdate(myPreviewCodePanel, modelNode);
        return;
      }

      // For a project node the event panel is shown even when its view model is null; in that case
      // no messages are subscribed.
      myShowProjectEventPanel.Value = true;
      var viewModel = nodeValue.ViewModel.Value;
      if (viewModel != null)
      {
        var project = viewModel.Project;
        
        myProjectLogViewModel.AddMessage(null);

        // The subscription lives only until the next PreviewUpdate. The first callback adds a
        // whole batch of messages one by one, and the second adds single messages as they arrive.
        myViewableProjectMesssages.SubscribeToMessages(lt, project, (messages) =>
        {
          foreach (var message in messages)
          {
            myProjectLogViewModel.AddMessage(message);
          }
        }, myProjectLogViewModel.AddMessage);
      }
    }

    /// <summary>
    /// Presenter and TreeModel both expose the same BuilderTreeModel object that Model returns.
    /// </summary>
    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter
    {
      get { return BuilderTreeModel.Presenter; }
    }

    #region FilterByQuickSearch

    public override LiveTreeGroupModel<object> TreeModel
    {
      get { return BuilderTreeModel; }
    }

    #endregion
  }
}
