using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.Platform.MsBuild.TaskCommon.EditProperties
{
  // Project and targets files can import other files with "Import" element
  // It's processed by MSBuild appropriately, but we need an expanded list to watch external file changes
  public class ProjectImportTraverser
  {
    /// <summary>
    /// Visited set. Each file is read once, which also stops import cycles from recursing forever.
    /// </summary>
    private readonly HashSet<FileSystemPath> myTraversedFiles = new HashSet<FileSystemPath>();
    private readonly ProjectInstance myProjectInstance;


    public ProjectImportTraverser(FileSystemPath projectFilePath, ProjectInstance projectInstance)
    {
      myProjectInstance = projectInstance;
      // The whole import tree is walked at construction, so GetRelatedFiles only returns a
      // snapshot.
      Traverse(projectFilePath);
    }

    public IList<FileSystemPath> GetRelatedFiles()
    {
      return myTraversedFiles.ToList();
    }

    private void Traverse(FileSystemPath filePath)
    {
      if (myTraversedFiles.Contains(filePath))
        return;
      // The file is marked before loading. A file that fails to parse is still reported and is not
      // retried.
      myTraversedFiles.Add(filePath);
      // Any failure stops processing of this file only. Imports already followed stay in the set.
      Logger.CatchIgnore(() =>
      {
        var xmlDoc = new XmlDocument();
        // Prevents the loader from fetching external DTDs or entities while reading project files.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(filePath.FullPath);
        // Finds Import elements at any depth, including those nested in ImportGroup or Choose.
        var nodes = xmlDoc.GetElementsByTagName("Import");
        foreach (XmlElement node in nodes)
        {
          var attr = node.Attributes["Project"];
          if (attr == null)
            continue;
          var conditionAttr = node.Attributes["Condition"];
          // Conditions are evaluated against the final evaluated properties, not the values in
          // effect at the point of import.
          if ((conditionAttr != null) && !myProjectInstance.EvaluateCondition(conditionAttr.Value))
            continue;
          var projectPath = myProjectInstance.ExpandString(attr.Value);
          FileSystemPath relatedPath = FileSystemPath.TryParse(projectPath);
          // We don't need to watch some special cases like $(SolutionPath), $([MSBuild]::GetToolsFilePath(...)
          if (relatedPath.IsNullOrEmpty())
            continue;
          // Relative paths resolve against the importing file's own directory, not the project's.
          // For example, "..\x.targets" in C:\a\b\c.targets gives C:\a\x.targets.
          relatedPath = ResolvePath(relatedPath, filePath.Directory);
          // Wildcard or missing targets are not files, so they are skipped.
          if (relatedPath.ExistsFile)
            Traverse(relatedPath);
        }
      });
    }

    private FileSystemPath ResolvePath(FileSystemPath path, FileSystemPath directory)
    {
      if(path.IsAbsolute)
        return path;
      return directory.Combine(path);
    }
  }
}
