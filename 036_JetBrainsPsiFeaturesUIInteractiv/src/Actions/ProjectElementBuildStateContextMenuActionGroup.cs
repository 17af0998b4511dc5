/*
 * Supplies the build-results context menu. It offers build, rebuild and clean for the selected
 * projects or the solution, plus an action that reveals one project in the Solution Explorer.
 * ProjectEleementBuildStateContextMenuActionGroup lists these, together with the heuristic group,
 * as constructor parameters. The three build actions only bind BuildProjectElementActionBase to a
 * descriptor. LocateProjectElementAction reads the same ProjectElementBuildStateData selection and
 * defers the reveal to a queued step.
 */
using System;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Search;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  public class ProjectEleementBuildStateContextMenuActionGroup : IAction {
    public ProjectEleementBuildStateContextMenuActionGroup(
      BuildProjectElementAction buildProjectElementAction,
      RebuildProjectElementAction rebuildProjectElementAction,
      CleanProjectElementAction cleanProjectElementAction,
      LocateProjectElementAction locateProjectElementAction,
      ProjectElementBuildHeuristicActionGroup projectElementBuildHeuristicActionGroup) { }
  }

  [ActionAttribute("ProjectElementBuildState.FindInSolutionExplorer",
    typeof(Strings), nameof(Strings.LocateInSolutionExplorerActionText))]
  public class LocateProjectElementAction : IExecutableAction {
    /// <summary>
    /// Enabled only when there is exactly one project, an open solution and an available
    /// ISolutionExplorer.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var projects = ProjectElementBuildStateData.GetProjects(context);
      if (projects == null) return false;
      if (projects.Length != 1) return false;
      if (context.GetData(ProjectModelDataConstants.SOLUTION) == null) return false;
      if (context.TryGetComponent<ISolutionExplorer>() == null) return false;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return;

      var solutionExplorer = context.TryGetComponent<ISolutionExplorer>();
      if (solutionExplorer == null) return;

      var projects = ProjectElementBuildStateData.GetProjects(context);
      if (projects == null) return;

      var project = projects.FirstOrDefault();
      if (project == null) return;

      // The explorer is first asked to show with no element, and the project itself is revealed in
      // a separate step queued 20 ms later.
      solutionExplorer.ShowInSolutionExplorer((IProjectModelElementSearchDescriptor) null, true);
      // The queued step is tied to the solution's until-close lifetime and carries a named label
      // for the shell's queue.
      solution.GetComponent<IShellLocks>().QueueAt(
        solution.GetSolutionLifetimes().UntilSolutionCloseLifetime,
        "LocateProjectElementAction::QueueLocateInSolutionExplorer",
        TimeSpan.FromMilliseconds(20),
        () => {
          // The callback runs later, so it takes a read lock and re-checks the project, which may
          // have been removed in the meantime.
          using (ReadLockCookie.Create()) {
            if (!project.IsValid()) return;
            solutionExplorer.ShowInSolutionExplorer(project, true);
          }
        });
    }
  }

  [ActionAttribute("ProjectElementBuildState.Build",
    typeof(Strings), nameof(Strings.BuildActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoBuild))]
  public class BuildProjectElementAction : BuildProjectElementActionBase {
    /// <summary>
    /// Binds the base to the build descriptor. Rebuild and Clean below differ only in descriptor,
    /// id and icon.
    /// </summary>
    public BuildProjectElementAction() : base(SolBuilderBuildActions.BuildActionDesc) { }
  }

  [ActionAttribute("ProjectElementBuildState.Rebuild",
    typeof(Strings), nameof(Strings.RebuildActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRebuild))]
  public class RebuildProjectElementAction : BuildProjectElementActionBase {
    public RebuildProjectElementAction() : base(SolBuilderBuildActions.RebuildActionDesc) { }
  }

  [ActionAttribute("ProjectElementBuildState.Clean",
    typeof(Strings), nameof(Strings.CleanActionText),
    Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoClean))]
  public class CleanProjectElementAction : BuildProjectElementActionBase {
    public CleanProjectElementAction() : base(SolBuilderBuildActions.CleanActionDesc) { }
  }
}
