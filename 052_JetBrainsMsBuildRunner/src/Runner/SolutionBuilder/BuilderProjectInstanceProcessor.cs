/*
 * Gathers what a solution builder needs from an evaluated project. It collects the input files
 * whose item type is in a fixed list or is named by an AvailableItemName item, resolved to
 * absolute paths, together with the copy task settings read from project properties. Item types
 * are matched without regard to case. A project path that can't be parsed throws, while an item
 * path that can't be parsed only drops that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Runner.Common;
using JetBrains.Util;

namespace JetBrains.MsBuildRunner.Runner.SolutionBuilder
{
  public class BuilderProjectInstanceProcessor : IProjectInstanceProcessor
  {
    public IProjectInstanceProcessingResult Process(Microsoft.Build.Execution.ProjectInstance projectInstance, IBuildRequestContext buildRequestContext)
    {
      var projectPath = FileSystemPath.TryParse(projectInstance.FullPath);
      // Every relative item path is resolved against this path's directory, so processing can't go
      // on without it.
      if (projectPath == FileSystemPath.Empty)
      {
        var exceptionMessage = $"can't parse project path {projectInstance.FullPath}";
        throw new ArgumentException(exceptionMessage);
      }
      
      var inputItems = new System.Collections.Generic.List<ProjectInputItem>();
      // Works on a copy, so adding this project's extra types never changes the shared static
      // list.
      var filterItemTypes = CompileInputItemAnalyzerSettings.UsefulInputTypes.ToList();

      // Each AvailableItemName item's include names one more input type. For example, an
      // AvailableItemName item with include MyXaml makes MyXaml items count as inputs.
      filterItemTypes.AddRange(projectInstance.Items.Where(x =>
        string.Compare(x.ItemType, CompileInputItemAnalyzerSettings.ItemTypeWithAdditionalTypes, StringComparison.OrdinalIgnoreCase) == 0).Select(x => x.EvaluatedInclude));

      foreach (var projectItemInstance in projectInstance.Items)
      {
        // A linear, case-insensitive search over the type list for each item, so "compile" matches
        // Compile.
        var isPartOfUsefulInput = filterItemTypes.Any(x =>
          string.Compare(projectItemInstance.ItemType, x, StringComparison.OrdinalIgnoreCase) == 0);

        if (!isPartOfUsefulInput)
          continue;

        var filePath = GetFilePath(projectPath.Directory, projectItemInstance.EvaluatedInclude);
        // An item whose include parses as neither a relative nor an absolute path is skipped.
        if (filePath == FileSystemPath.Empty) continue;
        inputItems.Add(new ProjectInputItem(projectItemInstance.ItemType, filePath.FullPath));
      }

      var globalProperties = GetCopyTaskGlobalProperties(projectInstance);


      return new BuilderProjectInstanceProcessingResult {Inputs = inputItems, CopyTaskGlobalProperties = globalProperties};
    }

    /// <summary>
    /// Tries the text as a relative path first and combines it with the project directory; for
    /// example, src\a.cs under C:\p gives C:\p\src\a.cs. When RelativePath.TryParse returns
    /// RelativePath.Empty, the text is parsed as an absolute path, and FileSystemPath.Empty comes
    /// back if that fails too.
    /// </summary>
    private static FileSystemPath GetFilePath(FileSystemPath projectDirectory, string itemPath)
    {
      FileSystemPath result = null;
      var relativeFilePath = RelativePath.TryParse(itemPath);
      // Reference comparison, so only the shared Empty instance counts as a failed parse.
      if (ReferenceEquals(relativeFilePath, RelativePath.Empty))
      {
        var absolutePath = FileSystemPath.TryParse(itemPath);
        if (ReferenceEquals(absolutePath, FileSystemPath.Empty))
          return absolutePath;

        result = absolutePath;
      }
      else
      {
        result = projectDirectory.Combine(relativeFilePath);
      }

      return result;
    }

    /// <summary>
    /// The item types always treated as inputs, plus the name of the item type whose entries list
    /// further input types.
    /// </summary>
    private static class CompileInputItemAnalyzerSettings
    {
      /// <summary>
      /// Filled once by the static constructor. Process copies it before adding to it.
      /// </summary>
      public static List<string> UsefulInputTypes;
      public const string ItemTypeWithAdditionalTypes = "AvailableItemName";
      

      static CompileInputItemAnalyzerSettings()
      {
        UsefulInputTypes = new List<string>
                             {
                               "ApplicationDefinition",
                               "Page",
                               "Compile",
                               "Content",
                               "EmbeddedResource",
                               "Resource",
                               "SplashScreen",
                               "XamlAppDef",
                               "EntityDeploy",
                               "DesignDataWithDesignTimeCreatableTypes",
                               "DesignData"
                             };
      }
    }

    /// <summary>
    /// Each property reference is expanded in the project, and empty or whitespace text gives null,
    /// meaning "not set". For example, $(CopyRetryCount) expanding to "3" gives Retries 3.
    /// </summary>
    public CopyTaskGlobalProperties GetCopyTaskGlobalProperties(Microsoft.Build.Execution.ProjectInstance projectInstance)
    {
      return new CopyTaskGlobalProperties
               {
                 SkipUnchangedFiles = GetBoolPropertyValue(projectInstance, "$(SkipCopyUnchangedFiles)"),
                 OverwriteReadOnlyFiles = GetBoolPropertyValue(projectInstance, "$(OverwriteReadOnlyFiles)"),
                 Retries = GetIntPropertyValue(projectInstance, "$(CopyRetryCount)"),
                 RetryDelayMilliseconds = GetIntPropertyValue(projectInstance, "$(CopyRetryDelayMilliseconds)"),
                 UseHardlinksIfPossible = GetBoolPropertyValue(projectInstance, "$(CreateHardLinksForCopyLocalIfPossible)")
               };
    }

    private string ToAbsolute(string sourceFiles, Microsoft.Build.Execution.ProjectInstance projectInstance)
    {
      // An absolute path is returned as is; a relative one is combined with the project's
      // directory.
      var path = FileSystemPath.Parse(sourceFiles);
      return path.IsAbsolute
               ? path.FullPath
               : FileSystemPath.Parse(projectInstance.Directory).Combine(path).FullPath;
    }

    private int? GetIntPropertyValue(Microsoft.Build.Execution.ProjectInstance projectInstance,
                                     string strValue)
    {
      string expanded = projectInstance.ExpandString(strValue);
      // Text that isn't an integer, such as "ten", makes int.Parse throw FormatException instead
      // of returning null.
      return string.IsNullOrWhiteSpace(expanded) ? null : (int?) int.Parse(expanded);
    }

    private bool? GetBoolPropertyValue(Microsoft.Build.Execution.ProjectInstance projectInstance,
                                       string strValue)
    {
      string expanded = projectInstance.ExpandString(strValue);
      // bool.Parse accepts True or False in any casing; other text such as "yes" or "1" throws
      // FormatException.
      return string.IsNullOrWhiteSpace(expanded) ? null: (bool?) bool.Parse(expanded);
    }
  }
}
