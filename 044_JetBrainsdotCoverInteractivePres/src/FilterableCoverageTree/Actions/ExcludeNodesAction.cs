/*
 * Menu action that removes the selected coverage-tree nodes from the results by calling the
 * manual-nodes filter configurator taken from the data context. It has the same shape as the
 * exclude-all-but action: Update gates availability on the configurator, the active node ids and
 * CanExcludeNodes. Execute repeats the gate, starts ExcludeNodes and waits for it under a
 * non-cancelable progress indicator. Errors are logged and their message is kept, then shown after
 * the wait has ended and tree focus has been restored.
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
  [Action("Exclude from Coverage Results", Id = 7124)]
  internal class ExcludeNodesAction : IExecutableAction
  {
    /// <summary>
    /// The action is disabled unless both data items exist and the configurator accepts excluding
    /// exactly these node ids.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var configurator =
        context.GetData(FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator);
      var selectedNodes =
        context.GetData(CoverageTree.Presenters.Interface.CoverageTreeDataConstants.ActiveNodeIdsConstant);
      return configurator != null && selectedNodes != null && configurator.CanExcludeNodes(selectedNodes);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var configurator =
        context.GetData(FilterableCoverageTreeDataConstants.ManualNodesFilterConfigurator);
      var selectedNodes =
        context.GetData(CoverageTree.Presenters.Interface.CoverageTreeDataConstants.ActiveNodeIdsConstant);
      // The context is read again at execution, so nothing runs unless the same conditions as in
      // Update still hold.
      if (configurator == null || selectedNodes == null ||
          !configurator.CanExcludeNodes(selectedNodes))
        return;

      // The task starts before the progress window; the lambda only blocks on it, so progress
      // display and work are decoupled.
      var excludeNodesTask = configurator.ExcludeNodes(selectedNodes);
      // Written inside the lambda and inspected after ExecuteTask returns; it stays null when the
      // wait completes normally.
      string errorMessage = null;
      context.GetComponent<UITaskExecutor>().FreeThreaded.ExecuteTask("Excluding nodes",
                                                                      TaskCancelable.No,
                                                                      (IProgressIndicator progress) =>
                                                                      {
                                                                        try
                                                                        {
                                                                          using (progress)
                                                                          {
                                                                            // With a total of 2 and 1 done, the bar sits at half
                                                                            // for as long as Wait blocks.
                                                                            progress.Start(2);
                                                                            progress.Advance(1);
                                                                            excludeNodesTask.Wait();
                                                                          }
                                                                        }
                                                                        catch (AggregateException e)
                                                                        {
                                                                          // Failures of the awaited task arrive wrapped in
                                                                          // AggregateException, so the innermost exception's
                                                                          // message is reported rather than the wrapper's.
                                                                          Logger.GetLogger(GetType()).LogAggregatedException(e);
                                                                          errorMessage = e.GetBaseException().Message;
                                                                        }
                                                                        catch (Exception e)
                                                                        {
                                                                          Logger.GetLogger(GetType()).Error(e);
                                                                          // Other exceptions keep their own message, not a
                                                                          // base exception's.
                                                                          errorMessage = e.Message;
                                                                        }
                                                                      });
      // Focus goes back to the tree before the error message box is shown, on success and on
      // failure alike.
      var focusManager = context.GetData(CoverageTreeDataConstants.FocusManagerConstant);
      if (focusManager != null)
      {
        focusManager.TrySetFocus();
      }

      // The error box appears only after the progress task has finished and a message was
      // recorded.
      if (!string.IsNullOrEmpty(errorMessage))
      {
        MessageBox.ShowError(errorMessage);
      }
    }
  }
}
