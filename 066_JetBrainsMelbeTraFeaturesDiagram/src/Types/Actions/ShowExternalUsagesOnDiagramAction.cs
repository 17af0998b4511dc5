/*
 * Action on selected project references that opens a diagram of dependencies from the current
 * project to the referenced modules; it is also inserted first into the project-references action
 * group. Availability is decided by the first selected reference that resolves, while Execute
 * gathers every resolved module, asserts that the context holds a project, and passes both to
 * TypesRelationsViewer.ShowDependenciesToExternalModules.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.UI.Icons;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("Show Usages On Diagram", Id = 5548, Icon = typeof(FeaturesDiagrammingThemedIcons.TypeLayout))]
  public class ShowExternalUsagesOnDiagramAction : IExecutableAction, IInsertFirst<ActionsOnProjectReferencesActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return IsAvailable(context);
    }

    private bool IsAvailable(IDataContext context)
    {
      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (projectModelElements == null)
        return false;

      // Non-reference elements and references that resolve to null are skipped, so the loop stops
      // at the first reference that resolves.
      foreach (var projectModelElement in projectModelElements)
      {
        var reference = projectModelElement as IProjectToModuleReference;
        if (reference == null)
          continue;

        var module = reference.ResolveResult();
        var project = module as IProject;
        // Only the first resolved reference decides. For [WinJS project reference, assembly
        // reference] the answer is false, because the project reference returns before the
        // assembly reference is reached.
        if (project != null)
          return !project.IsWinJSProjectKind() && project.ProjectProperties.ProjectKind == ProjectKind.REGULAR_PROJECT;

        if (module != null)
          return true;
      }
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (projectModelElements == null)
        return;

      // Unlike IsAvailable, this loop keeps every resolved module and applies no project-kind
      // filter.
      var modules = new List<IModule>();
      foreach (var projectModelElement in projectModelElements)
      {
        var reference = projectModelElement as IProjectToModuleReference;
        if (reference == null)
          continue;

        var module = reference.ResolveResult();
        if (module != null)
          modules.Add(module);
      }
      var project = context.GetData(ProjectModelDataConstants.PROJECT);
      // The dependencies are shown from the context project, not from the referenced modules, so a
      // missing project fails the assertion.
      Assertion.AssertNotNull(project, "project != null");
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var viewer = TypesRelationsViewer.GetInstance(solution);
      viewer.ShowDependenciesToExternalModules(new[] { project }, modules);
    }
  }
}
