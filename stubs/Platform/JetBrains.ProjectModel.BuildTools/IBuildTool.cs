// Stand-in for the platform's build tool of a solution: its version, folder, executable and environment.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.BuildTools
{
  public interface IBuildTool
  {
    Version2 Version { get; }

    VirtualFileSystemPath Directory { get; }

    VirtualFileSystemPath ExePath { get; }

    List<KeyValuePair<string, string>> EnvironmentVariables { get; }
  }
}
