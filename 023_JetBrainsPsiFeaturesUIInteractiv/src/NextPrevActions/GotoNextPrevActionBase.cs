/*
 * Provides the shared machinery for actions that jump to the next or previous problem. A subclass
 * supplies a NextPrevHandler through CreateHandler, and TryExecute asks that handler for a target.
 * It then does one of three things: shows a missing file in the solution explorer, opens the
 * errors view for a negative offset, or opens the file with the caret at the offset. When the
 * target is not ready, ShowToolTip can open a popup whose MyToolTip builds its own handler and
 * retries each time that handler raises CanTryAgain. Closing the popup terminates the lifetime
 * that handler was created with.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.Impl.NextPrevActions;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.NextPrevActions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.UI.Controls;
using JetBrains.UI.StdApplicationUI;
using JetBrains.UI.SrcView.Tooltips;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions
{
  public abstract class GotoNextPrevActionBase : IExecutableAction
  {
    [NotNull]
    protected abstract NextPrevHandler CreateHandler([NotNull] Lifetime lifetime, [NotNull] ISolution solution, [NotNull] IDataContext dataContext);

    public abstract bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);

    public abstract void Execute(IDataContext context, DelegateExecute nextExecute);

    protected void ShowToolTip([NotNull] IDataContext dataContext, string text, bool waitToExecute, [NotNull] ITheming theming, [CanBeNull] IWin32Window ownerWin)
    {
      // Without a popup context source there is nothing to anchor the tooltip to, so nothing is
      // shown.
      PopupWindowContextSource windowContextSource = dataContext.GetData<PopupWindowContextSource>(UIDataConstants.PopupWindowContextSource);
      if (windowContextSource == null)
        return;
      // Passing this only when waitToExecute is set makes the tooltip create a retrying handler;
      // otherwise it is a plain message with no handler.
      var control = new MyToolTip(dataContext, waitToExecute ? this : null, text, theming, ownerWin);
      // The popup session gets its own definition under Lifetime.Eternal, and the window context
      // is created on that definition's lifetime rather than on the caller's.
      Lifetime.Define(Lifetime.Eternal, "PopupWindowSession", definition =>
      {
        var populateWindow = Shell.Instance.GetComponent<PopupWindowManager>().CreatePopupWindow(definition, control, windowContextSource.Create(definition.Lifetime), HideFlags.All, false, null);
        // SetPopupWindow is called before ShowWindow, so the Closed handler is attached before the
        // window can appear or close.
        control.SetPopupWindow(populateWindow);
        populateWindow.ShowWindow();
      });
    }

    private class MyToolTip : TipControlView
    {
      private IPopupWindow myPopupWindow;
      private readonly NextPrevHandler myHandler;
      /// <summary>
      /// Lifetime handed to the retry handler; it is created as a child of Eternal and terminated
      /// only when the popup window closes.
      /// </summary>
      private readonly LifetimeDefinition myLifetime;

      public MyToolTip(IDataContext context, GotoNextPrevActionBase actionToExecute, string tipText, [NotNull] ITheming theming, [CanBeNull] IWin32Window parentWin)
        : base(WindowlessControl.Create(tipText), theming, parentWin)
      {
        myLifetime = Lifetime.Define(Lifetime.Eternal);
        var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);
        if (actionToExecute != null)
        {
          myHandler = actionToExecute.CreateHandler(myLifetime.Lifetime, solution, context);
          myHandler.CanTryAgain += (_, _) =>
          {
            // Each retry is queued to run under a read lock and uses a fresh data context on the
            // active control, scoped to this callback, instead of the context the tooltip was
            // created with.
            Shell.Instance.Locks.QueueReadLock("GNPAB.MyTooltip", () =>
              Lifetime.Using(lifetime =>
              {
                var executionContext = Shell.Instance.GetComponent<JetBrains.Application.UI.Actions.ActionManager.IActionManager>().DataContexts.CreateOnActiveControl(lifetime);
                switch (TryExecute(executionContext, myHandler))
                {
                  case ExecutionResult.NAVIGATED:
                    myPopupWindow.HideWindow();
                    break;
                  // No target: the tooltip is hidden and the owning action's Execute runs again,
                  // which in the subclasses here shows the no-target tooltip.
                  case ExecutionResult.NO_TARGET:
                    myPopupWindow.HideWindow();
                    actionToExecute.Execute(executionContext, null);
                    break;
                  // The tooltip stays open and waits for the handler's next CanTryAgain.
                  case ExecutionResult.WAIT:
                    break;
                  default:
                    throw new ArgumentOutOfRangeException();
                }
              })
            );
          };
        }
      }

      public void SetPopupWindow(IPopupWindow popupWindow)
      {
        myPopupWindow = popupWindow;
        myPopupWindow.Closed += OnPopupWindowClosed;
      }

      private void OnPopupWindowClosed(object sender, EventArgs e)
      {
        myLifetime.Terminate();
      }
    }

    /// <summary>
    /// Result mapping: no solution or a null file gives NO_TARGET, FindTarget returning false gives
    /// WAIT, and a found file gives NAVIGATED. The one exception is a missing file when there is no
    /// solution explorer, which gives NO_TARGET.
    /// </summary>
    protected static ExecutionResult TryExecute([NotNull] IDataContext context, NextPrevHandler handler)
    {
      var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return ExecutionResult.NO_TARGET;

      if (!handler.FindTarget(out var projectFile, out var offset, out _))
        return ExecutionResult.WAIT;

      if (projectFile == null)
        return ExecutionResult.NO_TARGET;

      if (projectFile.IsMissing)
      {
        var solutionExplorer = solution.TryGetComponent<ISolutionExplorer>();
        if (solutionExplorer == null)
          return ExecutionResult.NO_TARGET;
        // A missing file is not opened; it is revealed in the solution explorer instead.
        solutionExplorer.ShowInSolutionExplorer(projectFile, true);
      }
      else
      {
        // A negative offset leaves no caret position to use, so the errors view is navigated to
        // the file's entry instead.
        if (offset < 0)
        {
          SolutionAnalysisService.GetInstance(solution).NavigateInErrorsView(projectFile.ToSourceFile());
        }
        else
        {
          solution.GetComponent<IEditorManager>().OpenProjectFile(projectFile, OpenFileOptions.DefaultActivate.WithCaretPosition(offset), solution.GetComponent<IThreading>(),
            textControl =>
            {
              var currentOffset = textControl.Caret.Offset();
              // The visual placement depends on direction, for example: with the caret at 500, a
              // target of 120 gives Top and a target of 900 gives Bottom.
              textControl.Caret.MoveTo(offset, currentOffset > offset ? CaretVisualPlacement.Top : CaretVisualPlacement.Bottom);
            });
        }
      }
      return ExecutionResult.NAVIGATED;
    }

    protected enum ExecutionResult
    {
      NAVIGATED,
      NO_TARGET,
      WAIT
    }
  }

}
