// Stand-in for the platform's shared projects (a .shproj whose files the projects that import it compile): whether a
// project is one, and whether a file is one of its files.
using System;

namespace JetBrains.ProjectModel
{
  public static class SharedProjectsEx
  {
    extension(IProject project)
    {
      public bool IsSharedProject() =>
        project?.ProjectFileLocation != null && string.Equals(project.ProjectFileLocation.ExtensionWithDot, ".shproj", StringComparison.OrdinalIgnoreCase);
    }

    extension(IProjectFile file)
    {
      public bool IsShared() => file.GetProject()?.IsSharedProject() == true;
    }

    extension(Properties.IProjectFileProperties properties)
    {
      /// <summary>Whether the file is hidden in the project's tree: the stand-ins' properties hide no file.</summary>
      public bool IsHidden => false;
    }
  }
}
