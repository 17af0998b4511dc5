// Stand-in for the platform's project in the project model: what a project descriptor made of it; the project is the
// folder at the top of its tree.
using System;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public interface IProject : IProjectFolder, IModule
  {
    new string Name { get; }

    Guid Guid { get; }

    /// <summary>The project file, or the project's folder for a project without a file.</summary>
    new FileSystemPath Location { get; }

    IProjectProperties ProjectProperties { get; }

    /// <summary>Null for a project without a project file.</summary>
    IProjectFile ProjectFile { get; }

    /// <summary>The project file, or the project's folder for a project without a file.</summary>
    FileSystemPath ProjectFileLocation { get; }

    /// <summary>A component of the solution that holds the project.</summary>
    T GetComponent<T>() where T : class;
  }
}
