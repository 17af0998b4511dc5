// Stand-in for the platform's project of a solution's miscellaneous files, those outside its projects.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public sealed class MiscFilesProjectFolder : IProjectFolder
  {
    private readonly List<IProjectFile> myFiles = new List<IProjectFile>();

    public IEnumerable<IProjectFile> Files
    {
      get
      {
        lock (myFiles)
          return myFiles.ToArray();
      }
    }

    public void Add(IProjectFile file)
    {
      lock (myFiles)
        myFiles.Add(file);
    }

    public void Remove(IProjectFile file)
    {
      lock (myFiles)
        myFiles.Remove(file);
    }
  }
}
