// Stand-in for the platform's description of a project, from which the project model creates or updates it; it finds
// the project it describes, by its GUID.
using System;
using JetBrains.ProjectModel.Properties;

namespace JetBrains.ProjectModel.Update
{
  public interface IProjectDescriptor : IProjectFolderDescriptor, Search.IProjectSearchDescriptor
  {
    Guid ProjectGuid { get; }

    IProjectProperties ProjectProperties { get; }

    /// <summary>The project file; null for a project without one.</summary>
    ProjectFileDescriptor ProjectFile { get; }

    ProjectPointer ParentProjectPointer { get; }

    void SetParentProjectPointer(ProjectPointer pointer);
  }
}
