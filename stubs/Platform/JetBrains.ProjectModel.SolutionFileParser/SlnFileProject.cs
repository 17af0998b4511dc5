// Stand-in for the platform's project entry of a solution file: name, path, GUIDs and project sections.
using System;
using System.IO;
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionFileParser
{
  public class SlnFileProject
  {
    private readonly string myPath;

    public SlnFileProject(string projectName, Guid projectTypeGuid, Guid projectGuid, string path, FileSystemPath solutionFilePath)
    {
      ProjectName = projectName;
      ProjectTypeGuid = projectTypeGuid;
      ProjectGuid = projectGuid;
      myPath = path;
      SolutionFilePath = solutionFilePath;
    }

    public string ProjectName { get; }

    public Guid ProjectTypeGuid { get; }

    public Guid ProjectGuid { get; }

    public FileSystemPath SolutionFilePath { get; }

    public OneToListMap<string, SlnFileSection> ProjectSections { get; } = new OneToListMap<string, SlnFileSection>();

    /// <summary>The entry's path taken from the solution's folder (the solution file writes it with backslashes, a folder
    /// with one at its end); empty for an entry without a path or with a URL.</summary>
    public FileSystemPath GetLocation()
    {
      if (string.IsNullOrEmpty(myPath) || myPath.Contains("://"))
        return FileSystemPath.Empty;
      return FileSystemPath.ParseRelativelyTo(myPath.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar), SolutionFilePath.Directory);
    }
  }
}
