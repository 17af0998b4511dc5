// Stand-in for the platform's folder of a project: the files in it.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public interface IProjectFolder : IProjectItem
  {
    IEnumerable<IProjectFile> Files { get; }

    /// <summary>Puts the file into the folder.</summary>
    void Add(IProjectFile file);

    void Remove(IProjectFile file);

    /// <summary>The files and folders in the folder.</summary>
    IList<IProjectItem> GetSubItems();

    /// <summary>Puts the item into the folder.</summary>
    void Add(IProjectItem item);

    void Remove(IProjectItem item);
  }
}
