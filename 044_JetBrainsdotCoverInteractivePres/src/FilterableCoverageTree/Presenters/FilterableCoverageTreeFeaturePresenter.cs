/*
 * Presentation component that connects the coverage tree's filtering to settings, saved snapshot
 * state and the data context. The constructor publishes four filter services as data rules, which
 * the menu actions read through the data context. It turns tree-structure changes into a signal
 * that the view listens to, and it keeps the auto-property and document-mask filters in step with
 * the FilteringSettings store. Saving and restoring state carries the manually excluded and
 * included node paths through FilterableCoverageTreeFeaturePresenterState. Resetting exclusions
 * runs the configurator's task under a progress indicator and shows any error afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters
{
  [SnapshotPresentationComponent]
  internal class FilterableCoverageTreeFeaturePresenter : IFilterableCoverageTreeFeaturePresenter
  {
    /// <summary>
    /// Every subscription below is bound to the given lifetime, so each one ends when that lifetime
    /// is terminated.
    /// </summary>
    public FilterableCoverageTreeFeaturePresenter([NotNull] Lifetime lifetime,
                                                  [NotNull] ICoverageTreeStructureProvider coverageTreeStructureProvider,
                                                  [NotNull] IAutoPropertiesFilterConfigurator autoPropertiesFilterConfigurator,
                                                  [NotNull] IDocumentsFilterConfigurator documentsFilterConfigurator,
                                                  [NotNull] IManualNodesFilterConfigurator manualNodesFilterConfigurator,
                                                  [NotNull] ICoverageFiltersAdder filtersAdder,
                                                  [NotNull] IWorkspaceSignalReceiver signalReceiver,
                                                  [NotNull] JetBrains.Application.UI.Actions.ActionManager.IActionManager actionManager,
                                                  [NotNull] ISettingsStore settingsStore,
                                                  [NotNull] UITaskExecutor uiTaskExecutor,
                                                  [NotNull] IThreading threading,
                                                  [NotNull] ILogger logger)
    {
      if (coverageTreeStructureProvider == null)
        throw new ArgumentNullException("coverageTreeStructureProvider");
      if (autoPropertiesFilterConfigurator == null)
        throw new ArgumentNullException("autoPropertiesFilterConfigurator");
      if (filtersAdder == null)
        throw new ArgumentNullException("filtersAdder");
      if (signalReceiver == null)
        throw new ArgumentNullException("signalReceiver");
      if (settingsStore == null)
        throw new ArgumentNullException("settingsStore");
      if (threading == null)
        throw new ArgumentNullException("threading");

      myDocumentsFilterConfigurator = documentsFilterConfigurator ?? throw new ArgumentNullException("documentsFilterConfigurator");
      myManualNodesFilterConfigurator = manualNodesFilterConfigurator ?? throw new ArgumentNullException("manualNodesFilterConfigurator");
      myUITaskExecutor = uiTaskExecutor ?? throw new ArgumentNullException("uiTaskExecutor");
      myLogger = logger ?? throw new ArgumentNullException("logger");
      // Each rule resolves its data constant to one of the injected services. The auto-properties
      // configurator and the filters adder are kept only in these closures, not in fields.
      myDataRules = DataRules
        .AddRule("ManualNodesFilterConfigurator",
                 FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator,
                 ctx => myManualNodesFilterConfigurator)
        .AddRule("DocumentsFilterConfigurator",
                 FilterableCoverageTreeDataConstants.DocumentsFilterConfigurator,
                 ctx => myDocumentsFilterConfigurator)
        .AddRule("AutoPropertiesFilterConfigurator",
                 FilterableCoverageTreeDataConstants.AutoPropertiesFilterConfigurator,
                 ctx => autoPropertiesFilterConfigurator)
        .AddRule("CoverageFiltersAdder",
                 FilterableCoverageTreeDataConstants.FiltersAdder,
                 ctx => filtersAdder);

      // Fired on every structure change of the tree, so listeners re-read HasManuallyExcludedNodes
      // rather than receive a value.
      HasManuallyExcludedNodesChanged = new SimpleSignal(lifetime, "HasManuallyExcludedNodesChanged");
      coverageTreeStructureProvider.GetStructureChangedSignalId().Advise(lifetime, signalReceiver, () => HasManuallyExcludedNodesChanged.Fire());

      // A live, application-wide view of settings; the property and change subscriptions below
      // depend on it.
      var contextBoundSettingsStoreLive = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      var hideAutoPropertiesSettingProperty =
        contextBoundSettingsStoreLive.GetValueProperty(lifetime, (FilteringSettings key) => key.HideAutoProperties);
      // Each new HideAutoProperties value is pushed straight into the auto-properties filter.
      hideAutoPropertiesSettingProperty.Change.Advise_HasNew(lifetime,
                                                             args =>
                                                               autoPropertiesFilterConfigurator.SetHideAutoProperties(args.New));
      // Applied once synchronously, so the documents filter reflects the stored masks before any
      // settings change happens.
      UpdateDocumentsFilter(contextBoundSettingsStoreLive);
      // Any change under the FilteringSettings key, not only to the masks, reapplies the document
      // masks on a free-threaded task rather than in the change callback.
      contextBoundSettingsStoreLive.AdviseChange(lifetime,
                                                 settingsStore.Schema.GetKey<FilteringSettings>(),
                                                 () =>
                                                 {
                                                   threading.Tasks.StartNew(lifetime,
                                                                            Scheduling.FreeThreaded,
                                                                            () => UpdateDocumentsFilter(contextBoundSettingsStoreLive));
                                                 });
    }

    private void UpdateDocumentsFilter([NotNull] IContextBoundSettingsStore contextBoundSettingsStore)
    {
      // The indexed-entry keys of FileMasksToExclude are the masks themselves; the configurator
      // receives them as an array snapshot.
      var excludedMasks = contextBoundSettingsStore.EnumEntryIndices((FilteringSettings key) => key.FileMasksToExclude);

      myDocumentsFilterConfigurator.SetFilteredDocumentMasks(excludedMasks.ToArray());
    }

    /// <summary>
    /// Runs the configurator's reset and blocks behind a non-cancelable progress indicator until it
    /// ends; errors are logged and shown in a message box afterwards.
    /// </summary>
    private void ResetManuallyExcludedNodesImpl()
    {
      var resetNodesTask = myManualNodesFilterConfigurator.ResetExcludedNodes();
      string errorMessage = null;
      myUITaskExecutor.FreeThreaded.ExecuteTask("Resetting excluded nodes",
                                                TaskCancelable.No,
                                                (IProgressIndicator progress) =>
                                                {
                                                  try
                                                  {
                                                    using (progress)
                                                    {
                                                      // Two steps with one done leave the indicator at
                                                      // half way while the reset task is awaited.
                                                      progress.Start(2);
                                                      progress.Advance(1);
                                                      resetNodesTask.Wait();
                                                    }
                                                  }
                                                  catch (AggregateException e)
                                                  {
                                                    // Wait reports task failures as AggregateException;
                                                    // the innermost exception supplies the text for the
                                                    // user.
                                                    myLogger.LogAggregatedException(e);
                                                    errorMessage = e.GetBaseException().Message;
                                                  }
                                                  catch (Exception e)
                                                  {
                                                    myLogger.Error(e);
                                                    // Unlike the menu actions, the general catch here
                                                    // also reports the base exception's message.
                                                    errorMessage = e.GetBaseException().Message;
                                                  }
                                                });

      if (!string.IsNullOrEmpty(errorMessage))
      {
        MessageBox.ShowError(errorMessage);
      }
    }

    public Type GetStateType()
    {
      return typeof(FilterableCoverageTreeFeaturePresenterState);
    }

    /// <summary>
    /// Snapshot of the current manual filter as excluded and included node paths, each path being
    /// an array of strings.
    /// </summary>
    public IFeaturePresenterState GetState()
    {
      return new FilterableCoverageTreeFeaturePresenterState(
        myManualNodesFilterConfigurator.GetExcludedPaths(),
        myManualNodesFilterConfigurator.GetIncludedPaths());
    }

    /// <summary>
    /// Returns false for any other state type, leaving the current filter unchanged.
    /// </summary>
    public bool TryRestoreState(IFeaturePresenterState state)
    {
      if (!(state is FilterableCoverageTreeFeaturePresenterState stateImpl))
        return false;

      // Missing path arrays become empty ones, so a state saved with nulls clears both lists
      // instead of passing null on.
      myManualNodesFilterConfigurator.SetExcludedAndIncludedPaths(stateImpl.PathsToManuallyExcludedNodes ?? new string[0][],
                                                                  stateImpl.PathsToManuallyIncludedNodes ?? new string[0][]);
      return true;
    }

    public void InitializeSate()
    {
    }

    public int StateRestoringPriority
    {
      get
      {
        return 200;
      }
    }

    public bool HasManuallyExcludedNodes
    {
      // Asked of the configurator on every read, so it is current whenever
      // HasManuallyExcludedNodesChanged fires.
      get { return myManualNodesFilterConfigurator.HasCurrentlyExcludedNodes(); }
    }

    public ISimpleSignal HasManuallyExcludedNodesChanged { get; }

    public Action ResetManuallyExcludedNodes
    {
      // Hands out the reset method as a delegate; the view binds it to the banner link.
      get { return ResetManuallyExcludedNodesImpl; }
    }

    public IEnumerable<IDataRule> GetDataRules()
    {
      return myDataRules;
    }

    private readonly IDocumentsFilterConfigurator myDocumentsFilterConfigurator;
    private readonly IManualNodesFilterConfigurator myManualNodesFilterConfigurator;
    private readonly UITaskExecutor myUITaskExecutor;
    private readonly ILogger myLogger;
    /// <summary>
    /// Fixed in the constructor; GetDataRules returns the same sequence on every call.
    /// </summary>
    private readonly IEnumerable<IDataRule> myDataRules;
  }
}
