/*
 * Defines three context actions that set one project's build override, held in
 * ExceptionalProjectBuildHeuristicHolder, to always-build, never-build or back to the default.
 * ProjectElementHeuristicAction does the shared work: it resolves the solution, the holder and the
 * selected projects through ProjectElementBuildStateData. It then passes the single project to the
 * subclass's IsActionAvailable or ExecuteAction. Each subclass writes both flags, clearing the
 * opposing one before it sets its own. ProjectElementBuildHeuristicActionGroup gathers the three
 * actions through its constructor.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using System.Linq;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  /// <summary>
  /// Has no members beyond a constructor that takes the three actions as parameters and stores none
  /// of them.
  /// </summary>
  public class ProjectElementBuildHeuristicActionGroup : IAction {
    public ProjectElementBuildHeuristicActionGroup(
      AlwaysBuildProjectElementAction alwaysBuildProjectElementAction,
      NeverBuildProjectElementAction neverBuildProjectElementAction,
      SetDefaultHeuristicProjectElementAction setDefaultHeuristicProjectElementAction) { }
  }

  [ActionAttribute("ProjectElementBuildState.AlwaysBuild",
    typeof(Strings), nameof(Strings.AlwaysBuildActionText))]
  public class AlwaysBuildProjectElementAction : ProjectElementHeuristicAction {
    /// <summary>
    /// Offered unless the project is already always-build. For a never-build project, this action
    /// and SetDefault are offered but NeverBuild is not.
    /// </summary>
    protected override bool IsActionAvailable(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project) {
      return !settingsHolder.IsAlwaysBuild(project);
    }

    protected override void ExecuteAction(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project) {
      // The never-build flag is cleared first, so the project ends with never-build false and
      // always-build true.
      settingsHolder.SetIsNeverBuild(project, false);
      settingsHolder.SetIsAlwaysBuild(project, true);
    }
  }

  [ActionAttribute("ProjectElementBuildState.NeverBuild",
    typeof(Strings), nameof(Strings.NeverBuildActionText))]
  public class NeverBuildProjectElementAction : ProjectElementHeuristicAction {
    protected override bool IsActionAvailable(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project) {
      return !settingsHolder.IsNeverBuild(project);
    }

    protected override void ExecuteAction(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project) {
      // This mirrors AlwaysBuild: always-build is cleared first, then never-build is set.
      settingsHolder.SetIsAlwaysBuild(project, false);
      settingsHolder.SetIsNeverBuild(project, true);
    }
  }

  [ActionAttribute("ProjectElementBuildState.SetDefault",
    typeof(Strings), nameof(Strings.SetDefaultActionText))]
  public class SetDefaultHeuristicProjectElementAction : ProjectElementHeuristicAction {
    protected override bool IsActionAvailable(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project) {
      // Offered only when at least one override flag is set, and clearing both returns the project
      // to the default heuristic.
      return settingsHolder.IsAlwaysBuild(project) || settingsHolder.IsNeverBuild(project);
    }

    protected override void ExecuteAction(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project) {
      settingsHolder.SetIsAlwaysBuild(project, false);
      settingsHolder.SetIsNeverBuild(project, false);
    }
  }

  public abstract class ProjectElementHeuristicAction : IExecutableAction {
    protected abstract bool IsActionAvailable(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project);

    protected abstract void ExecuteAction(ExceptionalProjectBuildHeuristicHolder settingsHolder, IProject project);

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return false;

      var settingsHolder = solution.TryGetComponent<ExceptionalProjectBuildHeuristicHolder>();
      if (settingsHolder == null) return false;

      // Needs exactly one project. A null result, an empty one (which GetProjects turns into null)
      // or a multi-project selection makes all three actions unavailable.
      var projects = ProjectElementBuildStateData.GetProjects(context);
      if (projects == null) return false;
      if (projects.Length != 1) return false;

      var project = projects.FirstOrDefault();
      if (project == null) return false;

      return IsActionAvailable(settingsHolder, project);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return;

      // Unlike Update, this uses GetComponent for the holder and does not recheck the project
      // count. It acts on the first project returned.
      var settingsHolder = solution.GetComponent<ExceptionalProjectBuildHeuristicHolder>();

      var projects = ProjectElementBuildStateData.GetProjects(context);
      if (projects == null) return;

      var project = projects.FirstOrDefault();
      if (project == null) return;

      ExecuteAction(settingsHolder, project);
    }
  }
}
