/*
 * Opens the project dependency diagram for the projects selected in the solution view. Update
 * enables the action for any non-empty selection. Execute asserts that a solution and selection
 * exist, builds the graph through the solution's IArchitectureGraphManager, picks the projects to
 * show and passes them to the shell's ArchitectureGraphViewer. ShowSelectedElements is a separate
 * helper that lists the given elements in an info message box.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Project Dependency Diagram", Id = 2517)]
  public class ShowProjectDependencyGraphAction : IExecutableAction, IInsertFirst<IntoSolutionItemGroup_Hierarchies_Project>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      return elements != null && elements.Count() != 0;
    }

    /// <summary>
    /// Builds one line per element. A ProjectImpl gives its name plus the IsProjectFromUserView
    /// result, a SolutionElement gives its name, and any other element gives its runtime type name.
    /// </summary>
    public void ShowSelectedElements(IProjectModelElement[] elements)
    {
      Assertion.AssertNotNull(elements, "Selected elements array equals null!!");
      var result = "";
      foreach (var element in elements)
      {
        var project = element as ProjectImpl;
        if (project != null)
        {
          result += project.Name + " from Model View: " + project.IsProjectFromUserView() + "\n";
        }
        else if (element is SolutionElement)
        {
          result += ((SolutionElement)element).Name + "\n";
        }
        else
        {
          result += element.GetType() + "\n";
        }
      }
      MessageBox.ShowInfo(result, "");
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      ISolution solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      Assertion.AssertNotNull(solution, "solution is null");

      var graphManager = solution.GetComponent<IArchitectureGraphManager>();
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      Assertion.AssertNotNull(elements, "Update for VisualizeArchitectureAction");
      // CollectProjects reduces the selection to projects; an empty result triggers the fallback
      // below.
      ICollection<IProject> projects = ProjectModelGraphUtils.CollectProjects(elements.ToList());
      var graph = graphManager.BuildFromSolution(solution);
      // A null graph from the manager ends the action without opening a viewer.
      if (graph == null)
        return;

      // With no project selected, every user-view project of the solution is shown. This runs
      // before the single-project check, so a solution with exactly one such project also gets its
      // references added.
      if (projects.IsEmpty())
      {
        projects = solution.GetAllProjects().Where(project => project.IsProjectFromUserView()).ToList();
      }

      // A single project is widened with the projects it references directly: selecting A, which
      // references B and C, shows A, B and C. References whose ResolveResult is null are dropped
      // by SelectNotNull.
      if (projects.Count == 1)
      {
        var singleProject = projects.SingleOrDefault();
        var projectsReferenced = singleProject.GetAllModuleReferences().OfType<IProjectToProjectReference>()
          .SelectNotNull(reference => reference.ResolveResult());
        projects.AddRange(projectsReferenced);
      }

      Shell.Instance.GetComponent<ArchitectureGraphViewer>().OpenFromSolution(graph, solution, projects.ToList());
    }
  }
}
