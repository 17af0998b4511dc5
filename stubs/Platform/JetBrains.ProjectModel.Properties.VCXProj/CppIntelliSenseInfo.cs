// Stand-in for the platform's code insight information of a C++ project: the project's folder, include paths, the
// compiler's arguments, the toolset, the configuration and the executable; equal when all of them are.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public class CppIntelliSenseInfo : IEquatable<CppIntelliSenseInfo>
  {
    /// <summary>The include paths are separated by ';'.</summary>
    public CppIntelliSenseInfo(VirtualFileSystemPath projectDirectory, string includePaths, string[] commandLineArguments, string tcfile,
      string toolsetIdentifier, VirtualFileSystemPath executablePath, string configurationName = null)
    {
      ProjectDirectory = projectDirectory;
      IncludePaths = (includePaths ?? "").Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries).ToList();
      CommandLineArguments = commandLineArguments;
      TcFile = tcfile;
      ToolsetISenseIdentifier = toolsetIdentifier;
      ExecutablePath = executablePath;
      ConfigurationName = configurationName;
    }

    public VirtualFileSystemPath ProjectDirectory { get; }

    public List<string> IncludePaths { get; }

    public string[] CommandLineArguments { get; }

    public string TcFile { get; }

    public string ToolsetISenseIdentifier { get; }

    public VirtualFileSystemPath ExecutablePath { get; }

    public string ConfigurationName { get; }

    public bool Equals(CppIntelliSenseInfo other) =>
      other != null && Equals(ProjectDirectory, other.ProjectDirectory) && IncludePaths.SequenceEqual(other.IncludePaths) &&
      (CommandLineArguments ?? new string[0]).SequenceEqual(other.CommandLineArguments ?? new string[0]) && TcFile == other.TcFile &&
      ToolsetISenseIdentifier == other.ToolsetISenseIdentifier && Equals(ExecutablePath, other.ExecutablePath) && ConfigurationName == other.ConfigurationName;

    public override bool Equals(object obj) => Equals(obj as CppIntelliSenseInfo);

    public override int GetHashCode() => (ProjectDirectory?.GetHashCode() ?? 0) ^ IncludePaths.Count;

    public override string ToString() => ProjectDirectory + " [" + string.Join(";", IncludePaths) + "]";
  }
}
