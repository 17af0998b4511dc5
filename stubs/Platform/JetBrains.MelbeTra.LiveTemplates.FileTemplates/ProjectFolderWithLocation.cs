// Stand-in for the live templates engine's target of a new file (an engine, not rebuilt): a project's folder and the
// place on disk where its files are.
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.LiveTemplates.FileTemplates
{
  public class ProjectFolderWithLocation
  {
    public ProjectFolderWithLocation(IProjectFolder folder, FileSystemPath location)
    {
      Folder = folder;
      Location = location;
    }

    public IProjectFolder Folder { get; }

    public FileSystemPath Location { get; }
  }
}
