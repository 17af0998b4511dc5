/*
 * Selects the project items worth passing on: those whose item type is one of a fixed set of
 * compile-input types, or one declared by an AvailableItemName item's EvaluatedInclude. Matching
 * ignores case, and items keep their project order.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  static class AppropriateProjectItemsExtractor
  {
    internal static List<RdProjectItem> GetItems(RdProject project)
    {
      var items = new List<RdProjectItem>();
      // The copy ignores case, as the source set does.
      var allowedItemTypes = new HashSet<string>(CompileInputItemAnalyzerSettings.UsefulInputTypes, System.StringComparer.InvariantCultureIgnoreCase);
      // Each AvailableItemName item adds its include as an allowed type, e.g. an item with include
      // "Foo" lets items of type "foo" through.
      allowedItemTypes.UnionWith(
        project.Items.Where(x => string.Compare(x.Id.ItemType, CompileInputItemAnalyzerSettings.ItemTypeWithAdditionalTypes, System.StringComparison.OrdinalIgnoreCase) == 0).
        Select(x => x.EvaluatedInclude));

      foreach (var projectItem in project.Items)
      {
        var itemUsed = allowedItemTypes.Contains(projectItem.Id.ItemType);
        if (itemUsed)
          items.Add(projectItem);
      }

      return items;
    }

    private static class CompileInputItemAnalyzerSettings
    {
      public const string ItemTypeWithAdditionalTypes = "AvailableItemName";
      public static readonly ISet<string> UsefulInputTypes =
        new JetHashSet<string>(System.StringComparer.InvariantCultureIgnoreCase)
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
}
