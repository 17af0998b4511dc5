/*
 * Offers a "&Show Dependent Projects" entry for the selected projects; when run, it checks those
 * projects and their dependents on an architecture diagram. GetSearchesExecution turns the
 * selected project model elements into a set of target projects and expands solution folders into
 * the projects inside them. When nothing qualifies it returns null, so CreateWorkflow yields no
 * entry. Otherwise the returned action either updates the architecture diagram already in the
 * context, or builds a graph from the solution, opens a new diagram and queues the check on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.ActionsMenu;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Navigation
{
  [ZoneMarker(typeof (IUIInteractiveEnvZone))]
  [ContextNavigationProvider]
  public class ShowDependentProjectsProvider : IFindUsagesProvider
  {
    public IEnumerable<ContextNavigation> CreateWorkflow(IDataContext dataContext)
    {
      ISolution solution = dataContext.GetData(ProjectModelDataConstants.SOLUTION);
      INavigationExecutionHost host = DefaultNavigationExecutionHost.GetInstance(solution);
      Action searchesExecution = GetSearchesExecution(dataContext, host);
      if (searchesExecution != null)
        yield return new ContextNavigation("&Show Dependent Projects", null, NavigationActionGroup.Blessed, searchesExecution);
    }

    public Action GetSearchesExecution(IDataContext dataContext, INavigationExecutionHost host)
    {
      var solution = dataContext.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return null;

      var projects = dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (projects == null)
        return null;

      // A hash set adds a project only once, even if it is selected directly and also found inside
      // a selected solution folder.
      var destinations = new JetHashSet<IProject>();
      foreach (var project in projects)
      {
        var targetProject = project as IProject;
        // Any selected element that is not an IProject cancels the whole entry instead of being
        // skipped.
        if (targetProject == null)
          return null;

        if (targetProject.IsProjectFromUserView())
          destinations.Add(targetProject);

        // A solution folder contributes every project that ArchitectureGraphUtil finds inside it,
        // whether or not the folder itself passed the user-view check above.
        if (targetProject.ProjectProperties.ProjectKind == ProjectKind.SOLUTION_FOLDER)
        {
          var projectsInside = ArchitectureGraphUtil.GetAllProjectsInside(solution, new[] {targetProject});
          destinations.AddRange(projectsInside);
        }
      }

      var targets = destinations.AsList();
      // For example, a selection whose projects all fail the user-view check and contains no
      // solution folders leaves the set empty, so no entry is offered.
      if (targets.IsEmpty())
        return null;

      // The descriptor is null when the context has no architecture diagram;
      // ShowDependentProjectsOnDiagram then opens one.
      var descriptor = dataContext.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      return () => ShowDependentProjectsOnDiagram(descriptor, targets, solution);
    }

    private void ShowDependentProjectsOnDiagram(ArchitectureGraphDescriptor descriptor, IEnumerable<IProject> targets, ISolution solution)
    {
      var selectedProjects = targets.ToList();
      if (descriptor != null)
      {
        // With a diagram already open, the projects are checked directly, and no graph is built or
        // opened.
        descriptor.CheckTheseAndDependent(selectedProjects);
        return;
      }

      var graphManager = solution.GetComponent<ArchitectureGraphManager>();
      var graph = graphManager.BuildFromSolution(solution);
      // If no graph can be built from the solution, the failure is logged and no diagram is
      // opened.
      if (graph == null)
      {
        Logger.LogError("Cannot build persistent graph from solution");
        return;
      }

      var architectureGraphViewer = solution.GetComponent<ArchitectureGraphViewer>();
      var newDescriptor = architectureGraphViewer.OpenFromSolution(graph, solution, selectedProjects);

      // The check on the newly opened descriptor is not run immediately. It is queued against the
      // solution's lifetime with a three-second delay.
      Shell.Instance.Locks.QueueAt(solution.GetLifetime(), "QueueCheckDependent", TimeSpan.FromSeconds(3), () =>
      {
        newDescriptor.CheckTheseAndDependent(selectedProjects);
      });
    }
  }
}
