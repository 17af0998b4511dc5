/*
 * Serves as the base for the in-file next and previous problem actions. The action is enabled only
 * when the daemon state of the current document is neither errorAnalysisDisabled nor ok. Execute
 * explains a disabled or suspended analysis with a tooltip. Otherwise it builds a handler on a
 * short-lived lifetime and tries to navigate once. If that finds no target it shows a message; if
 * the file is still being analyzed it shows a waiting tooltip that keeps retrying on its own.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions
{
  public abstract class GotoNextPrevInFileActionBase : GotoNextPrevActionBase, INeedMainThreadToUpdateAction
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);
      var textControl = context.GetData<ITextControl>(TextControlDataConstants.TEXT_CONTROL);
      if (solution == null || textControl == null)
        return false;

      var daemonBase = solution.TryGetComponent<DaemonBase>();
      if (daemonBase == null)
        return false;

      var daemonState = daemonBase.State(textControl.Document);
      // For example, ok disables the action, while disabled and suspended keep it enabled so that
      // Execute can tell the user why nothing happens.
      return daemonState != DaemonState.errorAnalysisDisabled && daemonState != DaemonState.ok;
    }

#pragma warning disable 618
    public override void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);
      var textControl = context.GetData<ITextControl>(TextControlDataConstants.TEXT_CONTROL);
      // Execute relies on Update having found the solution, text control and DaemonBase, and does
      // not check them again.
      var state = context.GetComponent<DaemonBase>().State(textControl.Document);
      var theming = context.GetComponent<JetBrains.Application.UI.Components.Theming.ITheming>();
      var mainWindow = context.TryGetComponent<IMainWindow>();
      if (state == DaemonState.disabled || state == DaemonState.suspended)
      {
        string text = state == DaemonState.disabled ? "Analysis is switched off" : "Analysis is suspended";
        ShowToolTip(context, text, false, theming, mainWindow.TryGetActiveWindow());
        return;
      }

      // The handler for this single attempt lives only inside this using block; a waiting tooltip
      // builds a second handler with its own lifetime.
      using (var lifetimeDefinition = Lifetime.Define(Lifetime.Eternal))
      {
        var nextProblem = CreateHandler(lifetimeDefinition.Lifetime, solution, context);
        switch (TryExecute(context, nextProblem))
        {
          case ExecutionResult.NO_TARGET:
            ShowToolTip(context, "No errors, warnings or suggestions found in this file", false, theming, mainWindow.TryGetActiveWindow());
            break;
          case ExecutionResult.WAIT:
            // waitToExecute is true here, so the tooltip retries navigation whenever its handler
            // reports that it can try again.
            ShowToolTip(context, "Analyzing file…", true, theming, mainWindow.TryGetActiveWindow());
            break;
          case ExecutionResult.NAVIGATED:
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }
#pragma warning restore 618
  }
}
