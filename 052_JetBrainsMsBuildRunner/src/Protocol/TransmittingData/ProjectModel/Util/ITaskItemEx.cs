/*
 * Extension helpers that read typed values from MSBuild task item metadata and fall back to a
 * default when a value is missing or can't be read. They also build the reference properties
 * record for an item. MsBuildRunnerUtil2 uses them to sort target output items into assembly
 * references and project references.
 */
using System;
using System.Collections.Generic;
using Microsoft.Build.Framework;
using JetBrains.Util;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel.Util
{
  static class ITaskItemEx
  {
    /// <summary>
    /// Copies every metadata name and its value into a new dictionary; a repeated name keeps the
    /// last value read.
    /// </summary>
    private static Dictionary<string, string> GetAllMetadata(this ITaskItem item)
    {
      var metadata = new Dictionary<string, string>();
      foreach (string name in item.MetadataNames)
      {
        var value = item.GetMetadata(name);
        metadata[name] = value;
      }
      return metadata;
    }

    public static bool GetBoolMetadata(this ITaskItem item, string name, bool defaultValue = false)
    {
      var value = item.GetMetadata(name);
      // Missing or empty metadata returns defaultValue. Any other text that isn't some casing of
      // "true", such as "yes" or "1", gives false.
      if (string.IsNullOrEmpty(value))
        return defaultValue;
      // Any casing of "true" counts, so "True" or "TRUE" gives true.
      return "true".Equals(value, StringComparison.OrdinalIgnoreCase);
    }

    public static FileSystemPath GetPathMetadata(this ITaskItem item, string name)
    {
      var value = item.GetMetadata(name);
      // Empty metadata gives FileSystemPath.Empty. Otherwise the result is whatever
      // FileSystemPath.TryParse returns for the text.
      if (string.IsNullOrEmpty(value)) return FileSystemPath.Empty;
      return FileSystemPath.TryParse(value);
    }

    public static Guid GetGuidMetadata(this ITaskItem item, string name)
    {
      var value = item.GetMetadata(name);
      // Missing or malformed text both give Guid.Empty, which TryGetReferencedProjectFilePath
      // reads as "not a project reference".
      if (string.IsNullOrEmpty(value)) return Guid.Empty;
      Guid result;
      if (!Guid.TryParse(value, out result)) return Guid.Empty;
      return result;
    }

    public static bool DoReferenceOutputAssembly(this ITaskItem item)
    {
      // A missing value gives true.
      return GetBoolMetadata(item, "ReferenceOutputAssembly", true);
    }

    /// <summary>
    /// isProjectReference only sets the default for CopyLocal. Project references copy locally
    /// unless the metadata says otherwise; file references don't.
    /// </summary>
    public static IProjectReferencePropertiesTransmittingData GetProjectReferenceProperties(this ITaskItem item, bool isProjectReference)
    {
      // Null metadata counts as empty, and whitespace is trimmed, so a blank Aliases value such as
      // "  " falls back to Global.
      var alias = (item.GetMetadata("Aliases") ?? string.Empty).Trim();
      return new ProjectReferencePropertiesTransmittingData
      {
        AutoReferenced = GetBoolMetadata(item, "Implicit"),
        CopyLocal = GetBoolMetadata(item, "CopyLocal", isProjectReference),
        EmbedInteropTypes = GetBoolMetadata(item, "EmbedInteropTypes"),
        // if there are no aliases specified in item then it refers to the global alias (i.e. a global C# using directive)
        AliasList = string.IsNullOrEmpty(alias) ? ProjectReferencePropertiesTransmittingData.Global : alias
      };
    }
  }
}
