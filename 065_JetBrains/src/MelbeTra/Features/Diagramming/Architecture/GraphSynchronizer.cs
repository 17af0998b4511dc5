/*
 * Listens for project model changes in one solution and passes them on to registered
 * ArchitectureGraphDescriptor subscribers. The constructor registers the component with the
 * ChangeManager for the given lifetime and declares a dependency on the solution, so solution
 * changes are delivered to Execute. Execute walks the solution's change tree. For each added or
 * removed project or project reference, it tells every subscriber to rebind to the solution and
 * updates that subscriber's set of projects to rescan. Descriptors join and leave the list through
 * Subscribe and UnSubscribe.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.changes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture
{
  /// <summary>
  /// Track changes in the solution, and notify descriptors
  /// </summary>
  [SolutionComponent]
  public class GraphSynchronizer : IChangeProvider
  {
    [NotNull] private readonly ISolution mySolution;

    /// <summary>
    /// Descriptors notified on each change; being a List, the same descriptor subscribed twice is
    /// notified twice.
    /// </summary>
    [NotNull] private readonly IList<ArchitectureGraphDescriptor> mySubscribers =
      new List<ArchitectureGraphDescriptor>();

    public GraphSynchronizer(ChangeManager changeManager, Lifetime lifetime,
      ISolution solution)
    {
      mySolution = solution;

      changeManager.RegisterChangeProvider(lifetime, this);
      changeManager.AddDependency(this, solution);
    }

    public object Execute(IChangeMap changeMap)
    {
      ProjectModelChange change = changeMap.GetChange<ProjectModelChange>(mySolution);
      // No project model change for this solution in this batch, so nothing is forwarded.
      if (change == null)
        return null;
      change.Accept(new RecursiveProjectModelChangeDeltaVisitor(delegate(ProjectModelChange modelChange)
      {
        // Project reference changed
        var referenceChange = modelChange as ProjectReferenceChange;
        if (referenceChange != null)
        {
          IProjectToModuleReference reference = referenceChange.ProjectToModuleReference;
          // A reference change counts only when the reference is known and was added or removed;
          // other kinds of reference change are ignored.
          if (reference != null)
            if (modelChange.ContainsChangeType(ProjectModelChangeType.ADDED) ||
                modelChange.ContainsChangeType(ProjectModelChangeType.REMOVED))
            {
              foreach (ArchitectureGraphDescriptor descriptor in mySubscribers)
              {
                descriptor.RebindToSolution(mySolution);
                // The module that owns the reference, not the referenced target, is queued for
                // rescan.
                descriptor.AddProjectToRescan(reference.OwnerModule);
              }
            }
        }
      }, delegate(ProjectModelChange itemChange)
      {
        // A project appeared or disappeared
        // Rebind graph and update projects to rescan
        IProject project = itemChange.ProjectModelElement as IProject;
        if (project != null)
        {
          // A change flagged both ADDED and REMOVED runs both loops, so subscribers rebind twice
          // and the project is added and then removed.
          if (itemChange.ContainsChangeType(ProjectModelChangeType.ADDED))
          {
            foreach (ArchitectureGraphDescriptor descriptor in mySubscribers)
            {
              descriptor.RebindToSolution(mySolution);
              descriptor.AddProjectToRescan(project);
            }
          }

          if (itemChange.ContainsChangeType(ProjectModelChangeType.REMOVED))
          {
            foreach (ArchitectureGraphDescriptor descriptor in mySubscribers)
            {
              descriptor.RebindToSolution(mySolution);
              descriptor.RemoveProjectToRescan(project);
            }
          }
        }
      }));

      // Always returns null; all notification happens as side effects on the subscribers.
      return null;
    }

    public void Subscribe(ArchitectureGraphDescriptor descriptor)
    {
      mySubscribers.Add(descriptor);
    }

    public void UnSubscribe(ArchitectureGraphDescriptor descriptor)
    {
      // List.Remove drops only the first matching entry and does nothing for a descriptor that was
      // never subscribed.
      mySubscribers.Remove(descriptor);
    }
  }
}
