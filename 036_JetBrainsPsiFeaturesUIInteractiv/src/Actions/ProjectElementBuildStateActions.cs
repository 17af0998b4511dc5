/*
 * Reads build-result selections from the data context and turns them into project lists for the
 * build, rebuild and clean context actions. ProjectElementBuildStateData accepts two sources. One
 * is an IProject[] under VIEW_MODEL_NEW, and the other is a RequestAdaptedViewModelBase under
 * VIEW_MODEL whose source request names either one project or the whole solution.
 * BuildProjectElementActionBase uses this in both Update and Execute. It passes the resulting
 * list, together with its fixed build descriptor, to BuildRunnerComponent.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;
using JetBrains.ProjectModel.Search;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.Util;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions {
  public static class ProjectElementBuildStateData {
    public static readonly DataConstant<RequestAdaptedViewModelBase> VIEW_MODEL =
      new DataConstant<RequestAdaptedViewModelBase>(
        "RequestAdaptedViewModelBase");

    public static readonly DataConstant<IProject[]> VIEW_MODEL_NEW = new DataConstant<IProject[]>(
      "ProjectInBuildResultsTree");

    [CanBeNull]
    internal static IProject[] GetProjects(IDataContext context) {
      // The new key wins whenever it is present. An empty array yields null without consulting
      // VIEW_MODEL, so [] behaves like no selection.
      var projectsFromNewData = GetProjectFromNewData(context);
      if (projectsFromNewData != null) {
        return projectsFromNewData.Length == 0 ? null : projectsFromNewData;
      }

      // The old source gives at most one project, wrapped in a one-element array, and only while
      // that project is valid.
      IProject projectFromOldData = GetProjectFromOldData(context);
      if (projectFromOldData == null) return null;
      if (!projectFromOldData.IsValid()) return null;

      return new[] { projectFromOldData };
    }

    internal static bool CheckContainsSolution(IDataContext context) {
      RequestAdaptedViewModelBase requestAdaptedViewModelBase = context.GetData(VIEW_MODEL);

      if (requestAdaptedViewModelBase == null) return false;
      // True only for a solution-level request; project-level requests go through
      // GetProjectFromOldData instead.
      return requestAdaptedViewModelBase.SourceRequest is ISolutionBuilderRequestViewModel;
    }

    [CanBeNull]
    private static IProject[] GetProjectFromNewData(IDataContext context) {
      return context.GetData(VIEW_MODEL_NEW);
    }

    [CanBeNull]
    private static IProject GetProjectFromOldData(IDataContext context) {
      var viewModel = context.GetData(VIEW_MODEL)?.SourceRequest as IProjectBuildRequestViewModel;
      if (viewModel == null) return null;
      if (!viewModel.Project.IsValid()) return null;

      return viewModel.Project;
    }
  }

  public abstract class BuildProjectElementActionBase : IExecutableAction {
    /// <summary>
    /// This descriptor is fixed by the subclass (build, rebuild or clean) and passed unchanged to
    /// every run.
    /// </summary>
    private readonly SolBuilderBuildActions.ItemDesc myBuildActionDesc;

    protected BuildProjectElementActionBase(SolBuilderBuildActions.ItemDesc buildActionDesc) {
      myBuildActionDesc = buildActionDesc;
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return false;

      // Available when there is a project list or a solution-level request and no build is
      // running. For example, a solution request with no projects still passes through
      // CheckContainsSolution.
      if (ProjectElementBuildStateData.GetProjects(context) == null &&
          !ProjectElementBuildStateData.CheckContainsSolution(context))
        return false;

      return !solution.GetComponent<BuildIsRunning>().BuildIsRunnning.Value;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      if (context.GetData(ProjectModelDataConstants.SOLUTION) == null) return;

      var buildRunnerComponent = context.TryGetComponent<BuildRunnerComponent>();
      if (buildRunnerComponent == null) return;

      var projects = ProjectElementBuildStateData.GetProjects(context);
      // In the solution-level case projects stays null, which is the same null list the toolbar
      // build entry passes to ExecuteBuildAction.
      if (projects == null && !ProjectElementBuildStateData.CheckContainsSolution(context)) return;

      buildRunnerComponent.ExecuteBuildAction(myBuildActionDesc, projects);
    }
  }
}
