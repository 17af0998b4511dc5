/*
 * Excludes the selected coverage tree nodes, then adds runtime coverage exclude filters for the
 * nodes that were actually excluded. Update and Execute read the same three context values: the
 * manual-nodes filter configurator, the active node ids and the filters adder. Execute chains
 * exclusion with a main-thread continuation that adds the filters. It waits for that chain under a
 * cancelable progress task, then restores focus to the tree and shows any error in a message box.
 */
using System;
using System.Threading;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.Threading;
using JetBrains.dotCover.Interactive.Core;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System.Threading.Tasks;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Actions
{
  [Application.UI.ActionsRevised.Menu.Action("Exclude and Create Runtime Coverage Filter", Id = 2827)]
  internal class ExcludeNodesAndCreateCoverageFilterAction : IExecutableAction
  {
    #region IExecutableAction Members

    /// <summary>
    /// Enabled only when all three context values exist and both the configurator and the adder
    /// accept the same node ids.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation,
      DelegateUpdate nextUpdate)
    {
      var filterConfigurator = context.GetData(FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator);
      var nodeIds = context.GetData(CoverageTreeDataConstants.ActiveNodeIdsConstant);
      var filtersAdder = context.GetData(FilterableCoverageTreeDataConstants.FiltersAdder);

      return (filterConfigurator != null
              && nodeIds != null
              && filtersAdder != null
              && filterConfigurator.CanExcludeNodes(nodeIds)
              && filtersAdder.CanAddFiltersByCoverageNodes(nodeIds));
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var threading = context.GetComponent<IThreading>();
      var filterConfigurator = context.GetData(FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator);
      var nodeIds = context.GetData(CoverageTreeDataConstants.ActiveNodeIdsConstant);
      var filtersAdder = context.GetData(FilterableCoverageTreeDataConstants.FiltersAdder);

      // Execute repeats the Update checks, so neither step starts unless both are allowed.
      if (filterConfigurator == null || nodeIds == null || filtersAdder == null ||
          !filterConfigurator.CanExcludeNodes(nodeIds) || !filtersAdder.CanAddFiltersByCoverageNodes(nodeIds))
      {
        return;
      }

      // The continuation gets the ids the configurator really excluded, which need not match the
      // requested ones. It runs on the main-thread scheduler. If exclusion is canceled, the
      // continuation is skipped and the chained task ends canceled.
      var excludeNodesTask = filterConfigurator.ExcludeNodes(nodeIds).ContinueWith(
        (Task<CoverageNodeId[]> t) =>
        {
          if (t.Exception != null)
          {
            // Rethrowing faults the chained task, so the exclusion error surfaces at the Wait
            // below.
            throw t.Exception;
          }

          var excludedIds = t.Result;

          // An empty result counts as failure just like a refused filter addition, and both give
          // the same message.
          if (excludedIds.Length == 0 || !filtersAdder.AddExcludeFiltersByCoverageNodes(excludedIds))
          {
            throw new ApplicationException("Failed to add runtime coverage filters");
          }
        },
        CancellationToken.None, TaskContinuationOptions.NotOnCanceled, threading.Tasks.UnguardedMainThreadScheduler);

      string errorMessage = null;
      var taskExecutor = context.GetComponent<UITaskExecutor>();
      taskExecutor.FreeThreaded.ExecuteTask("Excluding nodes", TaskCancelable.Yes, progress =>
      {
        try
        {
          using (progress)
          {
            // Two steps with one already done, so progress shows half-way while Wait blocks on
            // exclusion plus filter creation.
            progress.Start(2);
            progress.Advance(1);
            excludeNodesTask.Wait();
          }
        }
        catch (AggregateException ae)
        {
          // Wait wraps a fault or cancellation of the chain in an AggregateException, so this
          // branch handles the usual failures.
          Logger.GetLogger(GetType()).LogAggregatedException(ae);
          errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(ae);
        }
        catch (Exception e)
        {
          Logger.GetLogger(GetType()).Error(e);
          errorMessage = ErrorsProcessingHelper.GetErrorMessageByException(e);
        }
      });

      // Focus returns to the tree whether or not the operation failed.
      var focusManagerContainer = context.GetData(CoverageTreeDataConstants.FocusManagerConstant);
      focusManagerContainer?.TrySetFocus();

      if (!string.IsNullOrEmpty(errorMessage))
      {
        MessageBox.ShowError(errorMessage);
      }
    }

    #endregion
  }
}
