// Stand-in for the platform's MSBuild as a build tool: its version, folder, executable and environment.
using System.Collections.Generic;
using JetBrains.ProjectModel.BuildTools;
using JetBrains.Util;

namespace JetBrains.ProjectModel.MSBuild.BuildTools
{
  /// <summary>
  /// Keeps the given version, folders and kind; its environment variables start empty.
  /// </summary>
  public class MsBuildTool : IBuildTool
  {
    public MsBuildTool(Version2 version, VirtualFileSystemPath directory, VirtualFileSystemPath exePath, BuildToolInstanceKind kind)
    {
      Version = version;
      Directory = directory;
      ExePath = exePath;
      Kind = kind;
    }

    public Version2 Version { get; }

    public VirtualFileSystemPath Directory { get; }

    public VirtualFileSystemPath ExePath { get; }

    public BuildToolInstanceKind Kind { get; }

    public List<KeyValuePair<string, string>> EnvironmentVariables { get; } = new List<KeyValuePair<string, string>>();
  }
}
