/*
 * Serves as the base for solution-wide next and previous error actions, with the direction fixed
 * by the constructor. When solution-wide analysis is enabled in SolutionAnalysisConfiguration,
 * navigation uses NextPrevErrorInSolutionHandler. Otherwise it falls back to
 * NextPrevErrorInFileHandler. Update and Execute check the same setting, and the no-target and
 * waiting tooltip texts are picked to match the handler in use.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.Impl.NextPrevActions;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.NextPrevActions;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl.DataContext;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions
{
  public abstract class GotoNextPrevInSolutionActionBase : GotoNextPrevActionBase
  {
    /// <summary>
    /// True for next and false for previous; it is passed unchanged to whichever handler
    /// CreateHandler builds.
    /// </summary>
    private readonly bool myIsNext;

    protected GotoNextPrevInSolutionActionBase(bool isNext)
    {
      myIsNext = isNext;
    }

    protected override NextPrevHandler CreateHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext)
    {
      return IsAnalysisEnabled(solution, dataContext)
          ? new NextPrevErrorInSolutionHandler(lifetime, solution, dataContext, myIsNext)
          : new NextPrevErrorInFileHandler(lifetime, solution, dataContext, myIsNext);
    }

    /// <summary>
    /// Reads the setting's current value on every call, so a change takes effect on the next Update
    /// or Execute.
    /// </summary>
    private static bool IsAnalysisEnabled(ISolution solution, IDataContext dataContext)
    {
      return solution.GetComponent<SolutionAnalysisConfiguration>().Enabled.Value;
    }

    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return false;

      // With analysis off, the action is enabled only when a text control is present and the
      // project model element in context is an IProjectFile, matching the in-file fallback
      // handler.
      return IsAnalysisEnabled(solution, context) ||
          (context.CheckAllNotNull(TextControlDataConstants.TEXT_CONTROL) && context.GetData<IProjectModelElement>(ProjectModelDataConstants.PROJECT_MODEL_ELEMENT) is IProjectFile);
    }

#pragma warning disable 618
    public override void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);

      // Read once before navigating so that the tooltip text agrees with the handler CreateHandler
      // picks from the same setting.
      var isAnalysisEnabled = IsAnalysisEnabled(solution, context);

      using (var lifetimeDefinition = Lifetime.Define(Lifetime.Eternal))
      {
        var nextProblem = CreateHandler(lifetimeDefinition.Lifetime, solution, context);
        switch (TryExecute(context, nextProblem))
        {
          case ExecutionResult.NO_TARGET:
            ShowToolTip(context, isAnalysisEnabled ? "No errors found in solution" : "No errors found in this file", false, context.GetComponent<JetBrains.Application.UI.Components.Theming.ITheming>(), context.TryGetComponent<IMainWindow>().TryGetActiveWindow());
            break;
          case ExecutionResult.WAIT:
            // With analysis on, the waiting text depends on whether SolutionAnalysisManager has
            // loaded its results yet; with analysis off, only the current file is being analyzed.
            var toolTip = isAnalysisEnabled
              ? (SolutionAnalysisManager.GetInstance(solution).Loaded ? "Analyzing solution..." : "Loading analysis results...")
              : "Analyzing file...";
            ShowToolTip(context, toolTip, true, context.GetComponent<JetBrains.Application.UI.Components.Theming.ITheming>(), context.TryGetComponent<IMainWindow>().TryGetActiveWindow());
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
