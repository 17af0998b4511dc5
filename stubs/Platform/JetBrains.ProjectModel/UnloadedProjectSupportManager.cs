// Stand-in for the platform's support of unloaded projects: it tells when a project is about to be unloaded or removed
// and when one is loaded again, and which references of other projects the change gives or takes.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  [SolutionComponent]
  public class UnloadedProjectSupportManager
  {
    private readonly ISolution mySolution;

    public UnloadedProjectSupportManager(ISolution solution)
    {
      mySolution = solution;
    }

    public Signal<IProject> BeforeProjectUnloadedSignal { get; } = new Signal<IProject>();

    public Signal<Guid> AfterProjectReloadedSignal { get; } = new Signal<Guid>();

    /// <summary>By the GUID of the project that holds them: references that a project's coming back gives.</summary>
    public Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToAdd { get; } =
      new Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>();

    /// <summary>By the GUID of the project that holds them: references to a project that goes.</summary>
    public Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToRemove { get; } =
      new Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>();

    public void BeforeProjectUnloaded(IProject project)
    {
      BeforeProjectUnloadedSignal.Fire(project);
      FireReferencesTo(project.Guid, ReferencesToRemove);
    }

    public void BeforeProjectRemoved(IProject project) => FireReferencesTo(project.Guid, ReferencesToRemove);

    public void BeforeUnloadedProjectRemoved(Guid projectGuid)
    {
    }

    public void AfterProjectReloaded(Guid projectGuid)
    {
      AfterProjectReloadedSignal.Fire(projectGuid);
      FireReferencesTo(projectGuid, ReferencesToAdd);
    }

    /// <summary>The references of the solution's projects to the project, when there are any.</summary>
    private void FireReferencesTo(Guid projectGuid, Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> signal)
    {
      var references = new Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>();
      foreach (var project in ((SolutionElement) mySolution).Projects.OfType<ProjectImpl>())
        foreach (var reference in project.References.Where(reference => (reference.First as ProjectToProjectReferenceByGuidDescriptor)?.ProjectGuid == projectGuid))
          references[project.Guid] = reference;
      if (references.Count > 0)
        signal.Fire(references);
    }
  }
}
