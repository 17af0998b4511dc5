/*
 * Finds and clears MSBuild's cached project XML for a loaded project by reading private members of
 * ProjectCollection and its root-element cache through reflection. Each private member is looked
 * up under two names, with and without a leading underscore, and if both are missing that step is
 * skipped. Exceptions in the reflective steps are logged and swallowed, so callers get partial
 * results instead of a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Util;
using JetBrains.Reflection;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
  public static class InternalUtil
  {
    [NotNull]
    public static ICollection<ProjectRootElement> GetAllImports([NotNull] Project project, [NotNull] string fullPath)
    {
      // A set, so an element reached both through the imports and through the strong cache is
      // added once; FullPath is compared with ordinal, case-sensitive string equality.
      var result = new HashSet<ProjectRootElement>();
      foreach (var resolvedImport in project.Imports)
      {
        var rootElement = resolvedImport.ImportedProject;
        if (rootElement.FullPath == fullPath)
          result.Add(rootElement);
      }

      try
      {
        var projectCollection = project.ProjectCollection;
        var projectRootElementCache = projectCollection.GetFieldOrPropertyValue("projectRootElementCache") ??
                                      projectCollection.GetFieldOrPropertyValue("_projectRootElementCache");
        if (projectRootElementCache != null)
        {
          var strongCache = projectRootElementCache.GetFieldOrPropertyValue("strongCache") ?? projectRootElementCache.GetFieldOrPropertyValue("_strongCache");
          // An enumerable strong cache is scanned and entries that are not ProjectRootElement are
          // skipped; if the cache is missing or not enumerable, only the import matches are
          // returned.
          if (strongCache is IEnumerable enumerable)
          {
            foreach (var element in enumerable)
            {
              if (element is ProjectRootElement rootElement && rootElement.FullPath == fullPath)
                result.Add(rootElement);
            }
          }
        }
      }
      catch (Exception e) {
        LoggingHelper.Logger.Error(e);
      }

      return result;
    }

    public static void ClearInternalStructures(Project project)
    {
      try {
        ProjectCollection projectCollection = project.ProjectCollection;
        object loadedProjects = projectCollection.GetFieldOrPropertyValue("loadedProjects") ??
                                projectCollection.GetFieldOrPropertyValue("_loadedProjects");
        // All steps share one try, so an exception skips the later removals; with no root element
        // cache the method returns after this removal alone.
        if (loadedProjects != null)
          loadedProjects.InvokeDynamicMethod("RemoveProject", project);

        object projectRootElementCache = projectCollection.GetFieldOrPropertyValue("projectRootElementCache") ??
                                         projectCollection.GetFieldOrPropertyValue("_projectRootElementCache");
        if (projectRootElementCache == null) return;

        object strongCache = projectRootElementCache.GetFieldOrPropertyValue("strongCache") ?? projectRootElementCache.GetFieldOrPropertyValue("_strongCache");
        if (strongCache != null)
          strongCache.InvokeDynamicMethod("Remove", project.Xml);

        // The whole weak cache is cleared, not only the entries for this project.
        object weakCache = projectRootElementCache.GetFieldOrPropertyValue("weakCache") ?? projectRootElementCache.GetFieldOrPropertyValue("_weakCache");
        if (weakCache != null)
          weakCache.InvokeDynamicMethod("Clear");
      }
      catch(Exception e) {
        LoggingHelper.Logger.Error(e);
      }
    }
  }
}
