/*
 * Writes verbose dumps of MSBuild project load requests and results to the shared "ProjectModel"
 * logger. The public Log extension methods return their argument, so a caller can log a context or
 * result inline and pass it on. The result overload walks each project and hands it to the private
 * per-project Log. Item identifiers are rendered through a nested visitor, and metadata lists
 * through FormatMetadata.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
  public static class LoggingHelper
  {
    public static readonly ILogger Logger = JetBrains.Util.Logging.Logger.GetLogger("ProjectModel");

    private class ProjectItemIdFormatter : ProjectItemIdVisitor<string>
    {
      /// <summary>
      /// One shared instance serves every call because the formatter holds no state; Format is
      /// needed because Visit is protected.
      /// </summary>
      private static readonly ProjectItemIdFormatter ourInstance = new ProjectItemIdFormatter();

      public static string Format(RdProjectItemId id)
      {
        return ourInstance.Visit(id);
      }

      protected override string VisitThisProjectItem(RdThisProjectItemId id)
      {
        return $"This ItemType={id.ItemType}, UnevaluatedInclude={id.UnevaluatedInclude}";
      }

      protected override string VisitImportedProjectItem(RdImportedProjectItemId id)
      {
        return $"Import ItemType={id.ItemType}, UnevaluatedInclude={id.UnevaluatedInclude}, ImportProjectFile={id.ImportProjectFile}";
      }

      protected override string VisitEvaluatedProjectItem(RdEvaluatedProjectItemId id)
      {
        return $"Evaluated ItemType={id.ItemType}, EvaluatedInclude={id.EvaluatedInclude}";
      }
    }

    [NotNull]
    public static RdProjectLoadContext Log([NotNull] this RdProjectLoadContext content)
    {
      Logger.Verbose("Project load context:");
      Logger.Verbose("  Context properties ({0}): ", content.Properties.Count);
      foreach (var item in content.Properties)
        Logger.Verbose("    {0} = '{1}'", item.Name, item.Value);
      Logger.Verbose("  Targets to build ({0}): ", content.Targets.Count);
      foreach (var target in content.Targets)
        Logger.Verbose("    {0}", target);
      return content;
    }

    [NotNull]
    public static RdProjectLoadResult Log([NotNull] this RdProjectLoadResult result)
    {
      // The fatal error is logged only when present, and the projects are still logged after it.
      if (result.FatalError != null)
        Logger.Verbose("Fatal Error: {0}", result.FatalError.PresentableTest);

      foreach (var project in result.Projects) {
        // The label comes from the project's TargetFramework property and falls back to the fixed
        // text when SingleItem yields null.
        var targetFramework = project.Properties.Where(item => item.Name == "TargetFramework").SingleItem()?.EvaluatedValue ??
                 "Unknown target framework";

        Logger.Verbose("Project load result for: {0}", targetFramework);
        Log(project);
      }
      return result;
    }

    static void Log([NotNull] RdProject project)
    {
      foreach (var error in project.TargetErrors)
        Logger.Verbose("  Target error: {0}", error.PresentableTest);
      foreach (var warning in project.TargetWarnings)
        Logger.Verbose("  Target warning: {0}", warning.PresentableTest);

      Logger.Verbose("  {0} item definitions", project.ItemDefinitions.Count);
      foreach (var itemDefinition in project.ItemDefinitions)
      {
        Logger.Verbose("    {0}{1}", itemDefinition.ItemType, FormatMetadata(itemDefinition.Metadata));
      }

      Logger.Verbose("  {0} items", project.Items.Count);
      foreach (var item in project.Items) {
        // Doubled braces are literal, so an item prints as, for example, "Compile = a.cs [Link =
        // x] Id:{This ItemType=Compile, UnevaluatedInclude=*.cs}".
        Logger.Verbose("    {0} = {1}{2} Id:{{{3}}}", item.Id.ItemType, item.EvaluatedInclude, 
          FormatMetadata(item.Metadata), ProjectItemIdFormatter.Format(item.Id));
      }

      Logger.Verbose("  {0} properties", project.Properties.Count);
      foreach (var prop in project.Properties)
        Logger.Verbose("    {0} = {1} (IsImported={2})", prop.Name, prop.EvaluatedValue, prop.IsImported);

      Logger.Verbose("  {0} imports", project.Imports.Count);
      foreach (var import in project.Imports)
        Logger.Verbose("    {0} [Label={1}] Id:{{{2}}}", import.ProjectPath, import.Label, import.Id.Project);

      Logger.Verbose("  {0} wildcards", project.WildcardItems.Count);
      foreach (var wildcardItem in project.WildcardItems)
      {
        // @wildcardItem is the same identifier as wildcardItem; the @ prefix changes nothing here.
        Logger.Verbose("    Include = {0} Exclude = {1}{2} Id:{{{3}}}", wildcardItem.Include, @wildcardItem.Exclude, 
          FormatMetadata(@wildcardItem.Metadata), ProjectItemIdFormatter.Format(wildcardItem.Id));
      }

      foreach (var targetResult in project.TargetResults)
      {
        // Targets that produced no items are left out of the log entirely, header included.
        if (targetResult.TargetItems.Count > 0)
        {
          Logger.Verbose("  {0} '{1}' target results", targetResult.TargetItems.Count, targetResult.Target);
          foreach (var item in targetResult.TargetItems)
          {
            Logger.Verbose("    {0} [{1}]", item.ItemSpec, FormatMetadata(item.Metadata));
          }
        }
      }
    }

    [NotNull]
    static string FormatMetadata(List<RdProjectMetadata> metadata)
    {
      // An empty list yields an empty string, so callers can append the result without stray
      // brackets; otherwise two entries give " [A = 1,B = 2]", with a leading space.
      if (metadata.IsEmpty()) return string.Empty;

      var text = metadata
        .Select(projectMetadata => $"{projectMetadata.Name} = {projectMetadata.EvaluatedValue}")
        .AggregateString(",");
      return $" [{text}]";
    }
  }
}
