/*
 * Menu action that narrows the coverage tree to the selected nodes by asking the manual-nodes
 * filter configurator, found in the data context, to exclude everything else. Update enables the
 * action only when the configurator and the active node ids are both present and the configurator
 * allows the change. Execute repeats those checks, starts the exclusion task, then waits for it
 * inside a non-cancelable progress task. A failure is logged and kept as a message. Focus goes
 * back to the tree, and the message is shown only after the progress task has returned.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Progress;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Actions
{
  [Action("Exclude All But This", Id = 6287)]
  internal class ExcludeAllNodesExceptSelectedAction : IExecutableAction
  {
    /// <summary>
    /// Reports availability: false when either data item is missing, otherwise whatever
    /// CanExcludeAllNodesExcept answers for the current selection.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var configurator =
        context.GetData(FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator);
      var selectedNodes =
        context.GetData(CoverageTree.Presenters.Interface.CoverageTreeDataConstants.ActiveNodeIdsConstant);
      return configurator != null && selectedNodes != null && configurator.CanExcludeAllNodesExcept(selectedNodes);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var configurator =
        context.GetData(FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator);
      var selectedNodes =
        context.GetData(CoverageTree.Presenters.Interface.CoverageTreeDataConstants.ActiveNodeIdsConstant);
      // Execute reads the context again, so it repeats the checks of Update; if any check fails,
      // the action returns without starting work.
      if (configurator == null || selectedNodes == null ||
          !configurator.CanExcludeAllNodesExcept(selectedNodes))
        return;

      // The exclusion task is obtained here, before the progress UI opens; the lambda below only
      // waits for it.
      var excludeAllNodesTask = configurator.ExcludeAllNodesExcept(selectedNodes);
      // Captured by the lambda and read once ExecuteTask has returned; null or empty means the
      // exclusion succeeded.
      string errorMessage = null;
      context.GetComponent<UITaskExecutor>().FreeThreaded.ExecuteTask("Excluding nodes",
                                                                      TaskCancelable.No,
                                                                      (IProgressIndicator progress) =>
                                                                      {
                                                                        try
                                                                        {
                                                                          using (progress)
                                                                          {
                                                                            // Two steps with one already advanced keep the
                                                                            // indicator at half way for the whole wait, since
                                                                            // the task reports no progress of its own.
                                                                            progress.Start(2);
                                                                            progress.Advance(1);
                                                                            excludeAllNodesTask.Wait();
                                                                          }
                                                                        }
                                                                        catch (AggregateException e)
                                                                        {
                                                                          // Task.Wait wraps the task's failure in an
                                                                          // AggregateException; GetBaseException reaches the
                                                                          // innermost exception, and that message is the one
                                                                          // shown.
                                                                          Logger.GetLogger(GetType()).LogAggregatedException(e);
                                                                          errorMessage = e.GetBaseException().Message;
                                                                        }
                                                                        catch (Exception e)
                                                                        {
                                                                          Logger.GetLogger(GetType()).Error(e);
                                                                          // Any other exception, for example from the progress
                                                                          // indicator itself, is logged and its own message is
                                                                          // kept.
                                                                          errorMessage = e.Message;
                                                                        }
                                                                      });
      // Focus returns to the tree whether or not the exclusion succeeded, and before any error box
      // appears.
      var focusManager = context.GetData(CoverageTreeDataConstants.FocusManagerConstant);
      if (focusManager != null)
      {
        focusManager.TrySetFocus();
      }

      if (!string.IsNullOrEmpty(errorMessage))
      {
        MessageBox.ShowError(errorMessage);
      }
    }
  }
}
