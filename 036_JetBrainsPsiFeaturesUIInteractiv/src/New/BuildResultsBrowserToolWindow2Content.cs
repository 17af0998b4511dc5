/*
 * Builds the content of the new build results tool window by nesting view models. A tree
 * descriptor carrying the solution, document, markup, grouping, filter and icon services feeds a
 * build results tree view model. That model, together with the shared solution build view model,
 * forms the build results view model. A solution builder dashboard view model wraps it and becomes
 * this wrapper's content. For as long as the lifetime lasts, clicks on the smart progress
 * indicator bring this window forward on the main thread.
 */
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Icons;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  internal sealed class BuildResultsBrowserToolWindow2Content : NestedAutomationWrapper
  {
    public BuildResultsBrowserToolWindow2Content(
      Lifetime lifetime,
      ToolWindowInstance twi,
      [UsedImplicitly]SolutionBuilderDashboardBarPatcherSatellite satellite,
      ISettingsStore settingsStore,
      ISolution solution,
      DocumentManager documentManager,
      ILazy<ToolWindowManager> toolWindowManager,
      BuildResultsBrowserToolWindow2Descriptor descriptor,
      BuilderViewModelManager builderViewModelManager,
      SolutionBuilderControllerPrototype solutionBuilderPrototype,
      IncrementalRunner incrementalRunner,
      IIncrementalRunnerViewModel incrementalRunnerViewModel,
      IMelbeTraBuildSettingsManager enabledSettingManager,
      IShellLocks locks,
      [NotNull] IFreeThreadedThrottlingGroupingEventFactory throttlingGroupingEventFactory,
      [NotNull] IGroupingEventFactory groupingEventFactory,
      ITextControlManager textControlManager,
      IIdeInMemoryDocumentFactory ideInMemoryDocumentFactory,
      IDocumentMarkupManager documentMarkupManager,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] GroupingManager groupingManager,
      [NotNull] IViewableProjectMesssages viewableProjectMesssages,
      [NotNull] ProjectIdFactory projectIdFactory,
      [NotNull] BuilderTreeFilterStorage builderTreeFilterStorage,
      ISmartProgressClickHandler clickHandler,
      BuilderFolderIconsManager builderFolderIconsManager,
      IBuilderTreeChangeTracker changeTracker,
      IRunningDocuments runningDocuments,
      ISolutionExplorer solutionExplorer = null)
    {
      // The solution-wide build view model comes from the manager component. It is the same
      // instance whose smart progress view model the build progress window reads, so both windows
      // reflect the same project states and refresh signal.
      SolutionBuildViewModel solutionBuildViewModel = builderViewModelManager.ViewModel;
      // The descriptor takes the shared view model's OnRefresh as its refresh source and a show
      // action that displays and activates this tool window instance. solutionExplorer may be null
      // because the parameter is optional.
      var buildResultsTreeViewModel = new BuildResultsTreeViewModel(
        new BuilderTreeDescriptor(lifetime: lifetime, solution: solution,
          documentManager: documentManager, locks: locks, 
          throttlingGroupingEventFactory: throttlingGroupingEventFactory,
          textControlManager: textControlManager, 
          ideInMemoryDocumentFactory: ideInMemoryDocumentFactory,
          runningDocuments: runningDocuments, 
          documentMarkupManager: documentMarkupManager,
          actionBarManager: actionBarManager, groupingManager: groupingManager,
          viewableProjectMesssages: viewableProjectMesssages, projectIdFactory: projectIdFactory,
          builderTreeFilterStorage: builderTreeFilterStorage, onRefresh: solutionBuildViewModel.OnRefresh,
          solutionExplorer: solutionExplorer,
          builderFolderIconsManager: builderFolderIconsManager,
          changeTracker: changeTracker, showAction: () => twi.Show(true)));

      var buildResultsViewModel = new BuildResultsViewModel(buildResultsTreeViewModel, solutionBuildViewModel, locks);

      bool useBarPatcher = true;

      // Unlike the build progress window, this dashboard wraps the build results view model and
      // has the bar patcher enabled.
      var dashboardViewModel = new SolutionBuilderDashboardViewModel(lifetime, solutionBuilderPrototype, incrementalRunner, incrementalRunnerViewModel, enabledSettingManager, buildResultsViewModel, useBarPatcher);

      Content.Value = dashboardViewModel;

      // Showing goes through ExecuteOrQueue so the tool window is touched on the main thread,
      // whichever thread the click arrives on. The string names the queued work, and the lifetime
      // bounds both the subscription and any queued show.
      clickHandler.Clicked.Advise(lifetime, () =>
      {
        locks.ExecuteOrQueue(lifetime, "ShowNewBuildResultsOnMainThread", () => twi.Show(true));
      });
    }
  }
}
