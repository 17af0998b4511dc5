/*
 * Adds a command on selected project-to-module references that opens a diagram of how the current
 * project depends on the referenced modules. IsAvailable decides availability from the selected
 * project-model elements. Execute resolves every selected reference and collects the resulting
 * modules. It then passes them, together with the current project, to the solution's
 * TypesRelationsViewerInteractive component.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("Show Usages On Diagram", Icon = typeof(FeaturesDiagrammingThemedIcons.TypeLayout), Id = 5548)]
  public class ShowExternalUsagesOnDiagramAction : IExecutableAction, IInsertFirst<ActionsOnProjectReferencesActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return IsAvailable(context);
    }

    /// <summary>
    /// The first reference that resolves decides the result. A resolved project ends the loop with
    /// its own answer, a resolved non-project module enables the command, and references that
    /// resolve to null are skipped. For example, an unresolved reference followed by an ordinary
    /// project reference yields false, because that project is not an online binary reference.
    /// </summary>
    private bool IsAvailable(IDataContext context)
    {
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements == null)
        return false;

      foreach (var element in elements)
      {
        var reference = element as IProjectToModuleReference;
        if (reference != null)
        {
          var module = reference.ResolveResult();
          var project = module as IProject;
          if (project != null)
          {
            if (project.IsWinJSProjectKind())
              return false;

            return project.ProjectProperties.ProjectKind == ProjectKind.ONLINE_BINARY_REFERENCE;
          }
          else if (module != null)
            return true;
        }
      }
      
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (projectModelElements == null)
        return;

      // Unlike IsAvailable, this gathers every resolved module, projects included, and drops only
      // unresolved references.
      var modules = new List<IModule>();

      foreach (var projectModelElement in projectModelElements)
      {
        var reference = projectModelElement as IProjectToModuleReference;
        if (reference != null)
        {
          var module = reference.ResolveResult();
          if (module != null)
            modules.Add(module);
        }
      }

      var project = context.GetData(ProjectModelDataConstants.PROJECT);
      Assertion.AssertNotNull(project, "project != null");

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var viewerInteractive = solution.GetComponent<TypesRelationsViewerInteractive>();

      viewerInteractive.ShowDependenciesToExternalModules(new[] { project }, modules);
    }
  }
}
