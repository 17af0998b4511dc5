/*
 * Turns MSBuild output into MsBuildDataTransmittingData. FillFromTaskItems sorts target output
 * items into referenced projects or referenced assemblies, and FillFromProjectInstance turns
 * evaluated project items into compile item paths. Every path is resolved against the project
 * directory, and a path that can't be parsed is dropped instead of failing the run. An item counts
 * as a project reference only if it carries a project Guid, comes from ProjectReference, and names
 * a project already loaded in the global project collection.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Metadata.Reader.API;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using System;
using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel.Util
{
  internal class MsBuildRunnerUtil2
  {
    /// <summary>
    /// Returns null for empty or unparsable text. A relative path such as bin\a.dll under C:\p
    /// becomes C:\p\bin\a.dll, and an absolute path is returned unchanged. Exceptions from parsing
    /// or combining are logged and turned into null.
    /// </summary>
    [CanBeNull]
    public static FileSystemPath StringToAbsolutePath(string s, FileSystemPath projectLocation)
    {
      try
      {
        var path = FileSystemPath.TryParse(s);
        if (FileSystemPathEx.IsNullOrEmpty(path))
          return null;

        return path.IsAbsolute ? path : projectLocation.Combine(path);
      }
      catch (Exception ex)
      {
        Logger.LogExceptionSilently(ex);
        return null;
      }
    }

    /// <summary>
    /// Assembly targets are processed before the ResolveProjectReferences outputs. The order
    /// matters: the second pass removes any assembly entry whose file is a loaded project's output,
    /// so a DLL listed by both ends up only as a project reference.
    /// </summary>
    public static void FillFromTaskItems(IList<string> assemblyTargets, Dictionary<string, ITaskItem[]> taskItemsPerTarget, FileSystemPath projectLocation, IMsBuildDataTransmittingData result)
    {
      foreach (string s in assemblyTargets)
      {
        ITaskItem[] tasks;
        // A target missing from the dictionary is skipped. The path for each of its items is the
        // item's ItemSpec.
        if (taskItemsPerTarget.TryGetValue(s, out tasks))
          TryAddReferences(tasks, (item) => item.ItemSpec, projectLocation, result);
      }

      ITaskItem[] tasks2;
      if (taskItemsPerTarget.TryGetValue("ResolveProjectReferences", out tasks2))
      {
        foreach (var item in tasks2)
        {
          var fromAssemblyLocation = StringToAbsolutePath(item.ItemSpec, projectLocation);
          // An item whose output path or source project can't be resolved is skipped, so any
          // assembly entry already added for it stays.
          if (FileSystemPathEx.IsNullOrEmpty(fromAssemblyLocation)) continue;

          var referencedProjectLocation = TryGetReferencedProjectFilePath(item, projectLocation);
          if (FileSystemPathEx.IsNullOrEmpty(referencedProjectLocation)) continue;

          var key = new TargetFrameworkIdWithFileSystemPath
                      {
                        TargetFrameworkId = TargetFrameworkId.Default.Name,
                        FileSystemPath = referencedProjectLocation.FullPath
                      };

          // Replaces any earlier entry for the same project, so the last item seen wins.
          result.ReferencedProjects[key] = item.GetProjectReferenceProperties(isProjectReference: true);

          var keyForFileReference = new TargetFrameworkIdWithFileSystemPath
                      {
                        TargetFrameworkId = TargetFrameworkId.Default.Name,
                        FileSystemPath = fromAssemblyLocation.FullPath
                      };

          // Both passes build keys with the default framework id, so this key matches the one
          // TryAddReference wrote; removing a key that isn't present does nothing.
          result.ReferencedAssemblies.Remove(keyForFileReference);
        }
      }
    }

    /// <summary>
    /// Returns FileSystemPath.Empty unless every check passes: a parsable Project Guid,
    /// ReferenceSourceTarget exactly "ProjectReference" (case-sensitive), a resolvable
    /// MSBuildSourceProjectFile, and a project at that path loaded in the global collection. On
    /// success it returns the project file's absolute path.
    /// </summary>
    public static FileSystemPath TryGetReferencedProjectFilePath(ITaskItem item, FileSystemPath baseLocation)
    {
      var projectGuid = item.GetGuidMetadata("Project");
      if (projectGuid == Guid.Empty) return FileSystemPath.Empty;

      // check that output location is the recommended one
      // if not - dll will be marked as coming from the project, instead of binary package
      if (item.GetMetadata("ReferenceSourceTarget") != "ProjectReference") return FileSystemPath.Empty;

      var value = item.GetMetadata("MSBuildSourceProjectFile");
      var absPath = StringToAbsolutePath(value, baseLocation);
      if (FileSystemPathEx.IsNullOrEmpty(absPath)) return FileSystemPath.Empty;

      // check that project was loaded
      var loadedProject = ProjectCollection.GlobalProjectCollection.GetLoadedProjects(absPath.FullPath).FirstOrDefault();
      if (loadedProject == null) return FileSystemPath.Empty;

      return absPath;
    }

    /// <summary>
    /// Applies TryAddReference to each item in order, so a later item with the same key replaces an
    /// earlier one.
    /// </summary>
    private static void TryAddReferences<TTaskItem>(ICollection<TTaskItem> items, Func<TTaskItem, string> getPathString,
      FileSystemPath baseLocation,
      IMsBuildDataTransmittingData data)
      where TTaskItem : ITaskItem
    {
      foreach (var item in items)
      {
        TryAddReference(item, getPathString, baseLocation, data);
      }
    }

    private static void TryAddReference<TTaskItem>(TTaskItem item, Func<TTaskItem, string> getPathString,
    FileSystemPath baseLocation,
    IMsBuildDataTransmittingData data)
    where TTaskItem : ITaskItem
    {
      // An item that points to a loaded project is handled only as a project reference.
      var referencedProjectLocation = TryGetReferencedProjectFilePath(item, baseLocation);
      if (!FileSystemPathEx.IsNullOrEmpty(referencedProjectLocation))
      {
        // With ReferenceOutputAssembly set to "false" nothing is recorded for this item.
        if (item.DoReferenceOutputAssembly())
        {
          var key = new TargetFrameworkIdWithFileSystemPath
          {
            TargetFrameworkId = TargetFrameworkId.Default.Name,
            FileSystemPath = referencedProjectLocation.FullPath
          };

          data.ReferencedProjects[key] = item.GetProjectReferenceProperties(isProjectReference: true);
        }
        // Returning here keeps such an item from also being recorded as an assembly, even when
        // ReferenceOutputAssembly is false and nothing was added.
        return;
      }

      // The path text comes from the caller's selector; FillFromTaskItems passes the item's
      // ItemSpec.
      var value = getPathString(item);
      var path = StringToAbsolutePath(value, baseLocation);
      if (FileSystemPathEx.IsNullOrEmpty(path)) return;

      var assemblyKey = new TargetFrameworkIdWithFileSystemPath
                   {
                     TargetFrameworkId = TargetFrameworkId.Default.Name,
                     FileSystemPath = path.FullPath
                   };

      // For file references, CopyLocal defaults to false.
      data.ReferencedAssemblies[assemblyKey] = item.GetProjectReferenceProperties(isProjectReference: false);
    }

    /// <summary>
    /// Adds the evaluated items of the given types to the compile items, as paths resolved against
    /// the project location; items whose path can't be parsed are skipped.
    /// </summary>
    public static void FillFromProjectInstance(ICollection<string> itemTypes, ProjectInstance projectInstance, FileSystemPath projectLocation, IMsBuildDataTransmittingData result)
    {
      // Visits items by type and then in instance order. The list keeps duplicates, so a path
      // reached through two item types is added twice.
      foreach (var itemType in itemTypes)
      foreach (var item in projectInstance.GetItems(itemType))
      {
        var path = StringToAbsolutePath(GetEvaluatedInclude(item), projectLocation);
        if (!FileSystemPathEx.IsNullOrEmpty(path))
          result.CompileItems.Add(path.FullPath);
      }
    }

    /// <summary>
    /// EvaluatedInclude holds the include after MSBuild has expanded properties, so $(SrcDir)\a.cs
    /// comes back with the property's value substituted.
    /// </summary>
    private static string GetEvaluatedInclude(ProjectItemInstance item)
    {
      return item.EvaluatedInclude;
    }
  }
}
