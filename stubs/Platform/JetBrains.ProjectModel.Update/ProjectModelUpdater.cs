// Stand-in for the platform's updater of the project model: a project descriptor creates the project, or updates the
// project of the same GUID (or, without a GUID, of the same location and name); references are set on a project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.ProjectModel.Search;
using JetBrains.Application.Components;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  [SolutionInstanceComponent]
  public class ProjectModelUpdater : IProjectModelUpdater
  {
    private readonly SolutionElement mySolution;
    private readonly IComponentContainer mySolutionContainer;

    public ProjectModelUpdater(ISolution solution, IComponentContainer solutionContainer)
    {
      mySolution = (SolutionElement) solution;
      mySolutionContainer = solutionContainer;
    }

    /// <summary>Fires a project that an update gave another target platform.</summary>
    public JetBrains.DataFlow.Signal<IProject> TargetFrameworksChanged { get; } = new JetBrains.DataFlow.Signal<IProject>();

    public IProject UpdateOrCreateProject(IProjectDescriptor descriptor, UpdateFlags flags)
    {
      lock (mySolution.Projects)
      {
        var project = mySolution.Projects.OfType<ProjectImpl>().FirstOrDefault(existing => descriptor.ProjectGuid != Guid.Empty
          ? existing.Guid == descriptor.ProjectGuid
          : existing.Guid == Guid.Empty && existing.Name == descriptor.Name && existing.Location == (descriptor.ProjectFile?.Location ?? descriptor.Location));
        if (project != null)
        {
          var oldPlatform = project.ProjectProperties?.PlatformId?.ToString();
          project.Update(descriptor);
          if (oldPlatform != project.ProjectProperties?.PlatformId?.ToString())
            TargetFrameworksChanged.Fire(project);
        }
        else
          mySolution.Projects.Add(project = new ProjectImpl(descriptor, mySolutionContainer) {Solution = mySolution});
        return project;
      }
    }

    public Task<IProject> UpdateOrCreateProjectAsync(IProjectDescriptor descriptor, UpdateFlags flags) => Task.FromResult(UpdateOrCreateProject(descriptor, flags));

    /// <summary>Each project's references become these; a project that the solution doesn't hold is passed over.</summary>
    public Task UpdateProjectReferencesAsync(IList<Pair<IProjectSearchDescriptor, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>> descriptors,
      bool notifyChangeManager)
    {
      foreach (var (projectDescriptor, references) in descriptors)
        if (mySolution.Projects.FirstOrDefault(project => project.Guid == projectDescriptor.ProjectGuid) is IProject project)
          UpdateProjectReferences(project, references, false);
      return Task.CompletedTask;
    }

    /// <summary>The project's reference of the name; null when it has none.</summary>
    public IProjectToModuleReference FindProjectReference(IProjectSearchDescriptor ownerProject, string reference) =>
      mySolution.Projects.FirstOrDefault(project => project.Guid == ownerProject.ProjectGuid)?.TryFindModuleReference(reference);

    /// <summary>The project's references become these. Items that the IDE keeps beyond the project file would be kept
    /// too unless synchronised; the stand-in has none.</summary>
    public void UpdateProjectReferences(IProject project, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> references,
      bool syncPersistentItems)
    {
      ((ProjectImpl) project).References = references.ToList();
    }
  }
}
