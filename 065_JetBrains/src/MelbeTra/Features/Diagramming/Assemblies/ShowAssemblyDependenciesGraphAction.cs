/*
 * A menu action in the references hierarchy group that draws a dependency diagram for the selected
 * assemblies. Update enables it only when there is a solution and the selection yields at least
 * one assembly. Execute checks this again, also needs the PSI services and the reference resolve
 * manager, and then, under a read lock, runs a task that cannot be cancelled. That task builds the
 * graph with AssemblyGraphBuilder and shows it in a tool window tied to the solution's lifetime.
 * GetAssemblies collects from two data sources into one set, so an assembly reached both ways
 * counts once.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.ActionGroups.MenuGroups;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Model2.Assemblies.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Inspections.ReferencesHierarchy;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
  [Action("Show Assembly Dependency Diagram")]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class ShowAssemblyDependenciesGraphAction : IExecutableAction,
    IInsertLast<ReferencesHierarchyActionGroup>
  {
    /// <summary>
    /// Returning false disables the action. The full assembly collection runs on every update.
    /// </summary>
    public bool Update(IDataContext context, Application.UI.Actions.ActionPresentation presentation,
      DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      return GetAssemblies(context).Count > 0;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      var psiServices = solution.TryGetComponent<IPsiServices>();
      if (psiServices == null)
        return;

      // Collected before the lock is taken and captured by the task, so the task works on this
      // snapshot of the selection.
      var assemblies = GetAssemblies(context);
      if (assemblies.Count == 0)
        return;
      var resolveManager = solution.TryGetComponent<AssemblyToAssemblyReferencesResolveManager>();
      if (resolveManager == null)
        return;

      // Building the graph reads the project model, so it needs a read lock; the work runs now if
      // the lock can be taken, otherwise it is queued.
      psiServices.Locks.ExecuteOrQueueReadLockEx("ShowAssemblyDependenciesGraphAction.Execute", () =>
      {
        psiServices.GetComponent<Application.UI.Progress.UITaskExecutor>()
          .SingleThreaded.ExecuteTask("Building Assembly Dependencies Graph", TaskCancelable.No,
            pi =>
            {
              var graph = AssemblyGraphBuilder.Build(assemblies, pi, resolveManager);
              var title = "Assembly Dependencies Graph";
              // Example: a single selected assembly "Foo" gives the title "Assembly Dependencies
              // Graph for Foo". Two or more keep the plain title.
              if (assemblies.Count == 1)
              {
                var assembly = assemblies.First();
                title += " for " + assembly.AssemblyName.Name;
              }

              solution.GetComponent<IServicesGraphViewer>()
                .ShowDiagramInToolwindow(title, graph, solution.GetLifetime());
            });
      });
    }

    /// <summary>
    /// Gathers assemblies from the selected project model elements and from the selected
    /// assembly-to-assembly references that are valid and resolve. The result is empty when neither
    /// is present.
    /// </summary>
    private static HashSet<IAssembly> GetAssemblies(IDataContext context)
    {
      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      var assemblies = new HashSet<IAssembly>();
      if (projectModelElements != null)
      {
        foreach (var projectModelElement in projectModelElements)
        {
          var assembly = TryGetAssemblyByModelElement(projectModelElement);
          if (assembly != null)
            assemblies.Add(assembly);
        }
      }

      var references = context.GetData(ProjectModelDataConstants.ASSEMBLY_TO_ASSEMBLY_REFERENCES);
      if (references != null)
      {
        foreach (var referenceToResolve in references)
        {
          if (referenceToResolve.IsValid())
          {
            var resolvedAssembly = referenceToResolve.GetModuleToAssemblyResolveResult();
            if (resolvedAssembly != null)
              assemblies.Add(resolvedAssembly);
          }
        }
      }

      return assemblies;
    }

    [CanBeNull]
    private static IAssembly TryGetAssemblyByModelElement(IProjectModelElement modelElement)
    {
      // An element that is neither an assembly nor a project reference that resolves to an
      // assembly, such as a reference to another project, gives null and is dropped.
      return modelElement as IAssembly ??
             TryGetAssemblyByReference(modelElement as IProjectToModuleReference);
    }

    [CanBeNull]
    private static IAssembly TryGetAssemblyByReference([CanBeNull] IProjectToModuleReference projectToModuleReference)
    {
      if (projectToModuleReference == null)
        return null;
      return projectToModuleReference.ResolveResult() as IAssembly;
    }
  }
}
