// Stand-in for the platform's reading of MSBuild project values: type GUID lists, output types, the item types that
// make project files, and debug information.
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel.Build;

namespace JetBrains.ProjectModel.MSBuild
{
  public static class MSBuildProjectUtil
  {
    /// <summary>The GUIDs of a ProjectTypeGuids value ("{A};{B}"); what is no GUID is left out.</summary>
    public static IEnumerable<Guid> GetProjectTypeGuids(string projectTypeGuids)
    {
      foreach (var text in (projectTypeGuids ?? "").Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
        if (Guid.TryParse(text.Trim(), out var guid))
          yield return guid;
    }

    /// <summary>The kind of output an OutputType value names, in any case.</summary>
    public static ProjectOutputType GetOutputType(string outputType)
    {
      switch ((outputType ?? "").ToLowerInvariant())
      {
        case "exe":
          return ProjectOutputType.CONSOLE_EXE;
        case "winexe":
          return ProjectOutputType.WIN_EXE;
        case "library":
          return ProjectOutputType.LIBRARY;
        case "winmdobj":
          return ProjectOutputType.WINMDOBJ;
        default:
          return ProjectOutputType.OTHER;
      }
    }

    /// <summary>The build action of files of the item type; null for an item type that makes no project files.</summary>
    public static BuildAction? GetBuildActionByItemElement(string itemType)
    {
      switch (itemType)
      {
        case "None":
          return BuildAction.NONE;
        case "Compile":
          return BuildAction.COMPILE;
        case "Content":
          return BuildAction.CONTENT;
        case "EmbeddedResource":
          return BuildAction.EMBEDDED_RESOURCE;
        case "Page":
          return BuildAction.PAGE;
        case "Resource":
          return BuildAction.RESOURCE;
        case "ApplicationDefinition":
          return BuildAction.APPLICATION_DEFINITION;
        case "ClCompile":
          return BuildAction.CL_COMPILE;
        case "ClInclude":
          return BuildAction.CL_INCLUDE;
        default:
          return null;
      }
    }

    /// <summary>Full debug information when DebugSymbols is true, else none.</summary>
    public static DebugType GetDebugType(string debugSymbols) =>
      string.Equals(debugSymbols, "true", StringComparison.OrdinalIgnoreCase) ? DebugType.Full : DebugType.None;
  }
}
