// Stand-in for the platform's folder of a project: the files in it.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public interface IProjectFolder
  {
    IEnumerable<IProjectFile> Files { get; }

    /// <summary>Puts the file into the folder.</summary>
    void Add(IProjectFile file);

    void Remove(IProjectFile file);
  }
}
