// Stand-in for the platform's updater of the project model: a project descriptor creates the project, or updates the
// project of the same GUID (or, without a GUID, of the same location and name); references are set on a project.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  [SolutionInstanceComponent]
  public class ProjectModelUpdater
  {
    private readonly SolutionElement mySolution;
    private readonly IComponentContainer mySolutionContainer;

    public ProjectModelUpdater(ISolution solution, IComponentContainer solutionContainer)
    {
      mySolution = (SolutionElement) solution;
      mySolutionContainer = solutionContainer;
    }

    public IProject UpdateOrCreateProject(IProjectDescriptor descriptor, UpdateFlags flags)
    {
      lock (mySolution.Projects)
      {
        var project = mySolution.Projects.OfType<ProjectImpl>().FirstOrDefault(existing => descriptor.ProjectGuid != Guid.Empty
          ? existing.Guid == descriptor.ProjectGuid
          : existing.Guid == Guid.Empty && existing.Name == descriptor.Name && existing.Location == (descriptor.ProjectFile?.Location ?? descriptor.Location));
        if (project != null)
          project.Update(descriptor);
        else
          mySolution.Projects.Add(project = new ProjectImpl(descriptor, mySolutionContainer));
        return project;
      }
    }

    /// <summary>The project's references become these. Items that the IDE keeps beyond the project file would be kept
    /// too unless synchronised; the stand-in has none.</summary>
    public void UpdateProjectReferences(IProject project, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> references,
      bool syncPersistentItems)
    {
      ((ProjectImpl) project).References = references.ToList();
    }
  }
}
