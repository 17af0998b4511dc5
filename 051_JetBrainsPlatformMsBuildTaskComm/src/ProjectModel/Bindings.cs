/*
 * Converts an evaluated MSBuild Project, and the ProjectInstance built from it, into the Rd model
 * objects. Properties and items are taken from the instance and matched back to the evaluation
 * Project, which decides each one's imported flag and id. Wildcard items are read from the raw XML
 * of the main file and of each import. Imports are kept only when their condition holds in the
 * instance. Target results arrive as task items grouped by target name, and each becomes an
 * RdTargetResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using Path = System.IO.Path;
using Project = Microsoft.Build.Evaluation.Project;


namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
    /// <summary>
    /// Helpers to convert a Microsoft.Build.Evaluation.Project into an RdProject model
    /// </summary>
    public static class Bindings
    {
    /// <summary> Binds project without evaluation of importing targets 
    [NotNull]
    public static RdProjectDescription Bind(Project project)
    {
      // Uses only the evaluation Project's properties, through the one-argument BindProperties, so
      // every property here is marked as not imported.
      return new RdProjectDescription(
        project.DirectoryPath,
        project.FullPath,
        project.ToolsVersion,
        BindProperties(project.Properties));
    }

        [NotNull]
        public static RdProject Bind([NotNull] Project project, [NotNull] ProjectInstance projectInstance)
        {
            // Calls the full overload with empty error and warning lists and no target results, so
            // the resulting model carries only evaluation data.
            return Bind(project, projectInstance, new List<RdLoadError>(), new List<RdLoadError>(), new Dictionary<string, ITaskItem[]>());
        }

        [NotNull]
        // MelbeTra disable once CyclomaticComplexity
        public static RdProject Bind([NotNull] Project project, 
                                     ProjectInstance projectInstance,
                                     List<RdLoadError> targetErrors,
                                     List<RdLoadError> targetWarnings, 
                                     Dictionary<string, ITaskItem[]> resultsByTarget)
        {

            // Produces one RdTargetResult per target name, and each task item in it keeps its
            // ItemSpec and all of its metadata.
            var item_results = resultsByTarget.Bind();

            return new RdProject(
                BindProperties(project.Properties, projectInstance.Properties),
                BindItems(project.Items, projectInstance.Items),
                BindItemDefinitions(project.ItemDefinitions.Values, projectInstance.ItemDefinitions.Values),                
                BindWildcardItems(project, projectInstance),
                BindImports(project.Imports, projectInstance),
                targetErrors,
                targetWarnings,
                item_results);
        }

        [NotNull]
        private static List<RdTargetResult> Bind(this IDictionary<string, ITaskItem[]> targetResults)
        {
            // The result follows the dictionary's enumeration order; an empty dictionary gives an
            // empty list.
            return targetResults.Select(targetResultWithTargetName =>
                new RdTargetResult(
                    targetResultWithTargetName.Key, 
                    targetResultWithTargetName.Value.Bind()
                )).ToList();
        }

        [NotNull]
        private static List<RdTaskItem> Bind([CanBeNull] this IEnumerable<ITaskItem> tasks)
        {
            // A target that has a null item array yields an empty list rather than failing.
            if (tasks == null) return new List<RdTaskItem>();

            return tasks.Select(Bind).ToList();
        }

        [NotNull]
        private static RdTaskItem Bind(this ITaskItem task)
        {
            var list = new List<RdProjectMetadata>();
            // MetadataNames is a non-generic collection, so each name goes through ToString before
            // the lookup; all task metadata is marked as not imported.
            foreach (var metadataName in task.MetadataNames)
            {
                list.Add(new RdProjectMetadata(metadataName.ToString(), task.GetMetadata(metadataName.ToString()), false));
            }

            return new RdTaskItem(task.ItemSpec, list);
        }

        /// <param name="projectImports">Files imported via Import element</param>        
        /// <param name="projectInstance">Loaded ProjectInstance. Used to evaluting conditions of imports </param>        
    private static List<RdProjectImport> BindImports(IList<ResolvedImport> projectImports, ProjectInstance projectInstance)
    {
      var rdImports = new List<RdProjectImport>();
            
      foreach (var projectImport in projectImports)
      {
          // Evaluates the import's condition against the instance's final property state. An
          // import whose condition is false there is dropped even though it appears in
          // projectImports.
          var condition = projectImport.ImportingElement.Condition;
          if (condition != null) { 
              if (!projectInstance.EvaluateCondition(condition)) 
                  continue; //Some imports with label="Solution" may be evaludated as false
          }

        // The id holds the Project attribute text as written in the importing element, while the
        // path is the resolved file's full path.
        var id = new RdProjectImportId(projectImport.ImportingElement.Project);
        var rdImport = new RdProjectImport(id, projectImport.ImportedProject.FullPath, projectImport.ImportingElement.Label);
        rdImports.Add(rdImport);
      }

      return rdImports;
    }

        /// <summary> Bind project property
        /// <returns>Project property model</returns>
        [NotNull]
        public static List<RdProjectProperty> BindProperties([NotNull] ICollection<ProjectProperty> projectProperties)
        {
            var properties = new List<RdProjectProperty>();
            foreach (var projectProperty in projectProperties)
            {
                var rdProjectItem = new RdProjectProperty(projectProperty.Name,
                    projectProperty.EvaluatedValue, false);
                properties.Add(rdProjectItem);
            }
            return properties;
        }


        /// <summary> Bind project property
        /// <returns>Project property model</returns>
    [NotNull]
    public static List<RdProjectProperty> BindProperties([NotNull] ICollection<ProjectProperty> projectProperties, [NotNull] ICollection<ProjectPropertyInstance> projectPropertyInstances)
    {
      // Groups the evaluation-time properties by name so that each instance property can look up
      // its candidates.
      var projectPropertiesByName = new OneToListMap<string, ProjectProperty>();
      foreach (var projectProperty in projectProperties)
      {
        projectPropertiesByName.Add(projectProperty.Name, projectProperty);
      }

      var properties = new List<RdProjectProperty>();
      foreach (var projectPropertyInstance in projectPropertyInstances)
      {
        var name = projectPropertyInstance.Name;
        var values = projectPropertyInstance.EvaluatedValue;
        // Properties whose name or value is empty are skipped entirely.
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(values))
          continue; //Need for reproduce "Could not evaluate as XML" exception in MyModelBuildMirroringTest

        // A match needs the same name and an identical evaluated value. If the instance has
        // Foo="b" while the evaluation Project has Foo="a", nothing matches, so isImported becomes
        // true. Only a matched property that is not imported is reported as belonging to this
        // project.
        var projectProperty = projectPropertiesByName[name].FirstOrDefault(x => x.EvaluatedValue == values);
        var isImported = projectProperty == null || projectProperty.IsImported;

        var rdProjectItem = new RdProjectProperty(name, values, isImported);
        properties.Add(rdProjectItem);
      }
      return properties;
    }

        /// <summary> Bind project item
        /// <returns>Project items</returns>
    [NotNull]
    public static List<RdProjectItem> BindItems([NotNull] ICollection<ProjectItem> projectItems, [NotNull] ICollection<ProjectItemInstance> projectItemInstances)
    {
      //projectItems - items read from csproj/targets files
      //projectItemInstances - evaluated items. It supports evaluated items only (items with both EvaluatedInclude and ItemType != null)

      var projectItemsByIncludes = new OneToListMap<string, ProjectItem>();

      foreach (var projectItem in projectItems)
      {
        // Keys are normalized so that includes written with different slash styles still match the
        // instance's EvaluatedInclude.
        projectItemsByIncludes.Add(Normalize(projectItem.EvaluatedInclude), projectItem);
      }

      var items = new List<RdProjectItem>();
      foreach (var projectItemInstance in projectItemInstances)
      {
                var itemType = projectItemInstance.ItemType;
                var evaluatedInclude = projectItemInstance.EvaluatedInclude;

                if (string.IsNullOrEmpty(evaluatedInclude) || string.IsNullOrEmpty(itemType))
                    continue; //Need for reproduce "Could not evaluate as XML" exception in MyModelBuildMirroringTest

                // A match also needs the same item type, so "a.cs" held as both Compile and None
                // resolves to the entry with the instance's type.
                var projectItem = projectItemsByIncludes[Normalize(evaluatedInclude)].FirstOrDefault(x => x.ItemType == itemType);

                // The id comes from the matched ProjectItem when there is one and from the
                // instance otherwise; see GetItemId.
                var projectItemId = GetItemId(projectItem, projectItemInstance);
                var rdProjectItem = new RdProjectItem(projectItemId, evaluatedInclude, projectItemInstance.Metadata.Bind());

                items.Add(rdProjectItem);
      }

      return items;
    }

    [NotNull]
    private static List<RdProjectWildcardItem> BindWildcardItems(Project project, ProjectInstance projectInstance)
    {
      var items = new List<RdProjectWildcardItem>();
      // The main file's elements are flagged as not imported, and the root element of every import
      // is flagged as imported.
      AddWildcardItemsFromXml(project.Xml, false, projectInstance, items);
      foreach (var projectImport in project.Imports)
      {
        AddWildcardItemsFromXml(projectImport.ImportedProject, true, projectInstance, items);
      }

      return items;
    }

    /// <summary> Converts csproj/targets model file into 
    private static void AddWildcardItemsFromXml(ProjectRootElement element, bool isImported, ProjectInstance projectInstance, List<RdProjectWildcardItem> items)
    {
      foreach (var projectItemElement in element.Items)
      {
        var itemType = projectItemElement.ItemType;
        // An include or exclude that is only whitespace is treated as absent.
        var projectItemInclude = string.IsNullOrWhiteSpace(projectItemElement.Include) ? null : projectItemElement.Include;
        var projectItemExclude = string.IsNullOrWhiteSpace(projectItemElement.Exclude) ? null : projectItemElement.Exclude;

        if (projectItemInclude == null) continue;

        // Only includes that contain '*' or '?' count as wildcards: "*.cs" is kept and "a.cs" is
        // skipped.
        if (projectItemInclude.IndexOfAny(new[] {'*', '?'}) == -1) continue;

        // Conditions are evaluated against the instance, so properties set late in evaluation are
        // already visible here.
        if (!projectInstance.EvaluateCondition(projectItemElement.Condition)) continue;
        
        // Include and exclude are expanded for the model, but the id below keeps the raw include
        // text so that edit actions can find the element by it.
        var include = projectInstance.ExpandString(projectItemInclude);
        var exclude = projectItemExclude != null ? projectInstance.ExpandString(projectItemExclude) : null;

        if (include == null) continue;

        var metadata = new List<RdProjectMetadata>();
        foreach (var projectMetadata in projectItemElement.Metadata)
        {
          // Metadata whose condition is false is dropped, and the rest inherits the imported flag
          // of the file that holds it.
          if (!projectInstance.EvaluateCondition(projectMetadata.Condition)) continue;

          var metadataValue = projectInstance.ExpandString(projectMetadata.Value);
          if (metadataValue != null)
          {
            metadata.Add(new RdProjectMetadata(projectMetadata.Name, metadataValue, isImported));
          }
        }

        // An imported id also records the full path of the file that holds the element.
        RdProjectItemId id = isImported ? 
          new RdImportedProjectItemId(projectItemInclude, element.FullPath, itemType) : 
          (RdProjectItemId) new RdThisProjectItemId(projectItemInclude, itemType);

        var item = new RdProjectWildcardItem(id, include, exclude, metadata);
        items.Add(item);
      }
    }

    private static string Normalize(string evaluatedInclude)
    {
      // Maps both '/' and '\' to the platform separator; on Linux, "src\a.cs" becomes "src/a.cs".
      return evaluatedInclude.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
    }

    /// <summary> Creates RdProjectItemId from item data.</summary>
    /// <param name="projecItem">can be null if unresolved</param>
    /// <param name="projectItemInstance">can be null if unresolved</param>
    [NotNull]
    private static RdProjectItemId GetItemId([CanBeNull] ProjectItem projecItem, [CanBeNull] ProjectItemInstance projectItemInstance)
    {
      // No matching ProjectItem gives an evaluated id built from the instance's include and type,
      // and edit actions reject that kind of id.
      if (projecItem == null)
      {
        return new RdEvaluatedProjectItemId(projectItemInstance.EvaluatedInclude, projectItemInstance.ItemType);
      }

      // An imported item is identified by the file that contains its XML element, together with
      // its unevaluated include and its type.
      if (projecItem.IsImported)
      {
        var importProjectFile = projecItem.Xml.ContainingProject.FullPath;
        return new RdImportedProjectItemId(projecItem.UnevaluatedInclude, importProjectFile, projecItem.ItemType);
      }

      return new RdThisProjectItemId(projecItem.UnevaluatedInclude, projecItem.ItemType);
    }

    /// <summary> Bind item definition to rd model
    [NotNull]
    public static List<RdProjectItemDefinition> BindItemDefinitions([NotNull] ICollection<ProjectItemDefinition> projectItemDefinitions, [NotNull] ICollection<ProjectItemDefinitionInstance> projectItemDefinitionInstances)
    {
      // Built only from the instances, and their metadata is always marked as imported through the
      // ProjectMetadataInstance overload.
      var itemDefinitions = new List<RdProjectItemDefinition>();
      foreach (var projectItemDefinitionInstance in projectItemDefinitionInstances)
      {
        var rdItemDefinition = new RdProjectItemDefinition(projectItemDefinitionInstance.ItemType, projectItemDefinitionInstance.Metadata.Bind());
        itemDefinitions.Add(rdItemDefinition);
      }
      return itemDefinitions;
    }


        [NotNull]
        public static List<RdProjectMetadata> Bind(this IEnumerable<ProjectMetadataInstance> projectMetadatas)
        {
            // Entries with a null name or null value are skipped.
            return projectMetadatas
                .Where(x => x.Name != null && x.EvaluatedValue != null)
                .Select(Bind).ToList();
        }

        [NotNull]
        public static RdProjectMetadata Bind([NotNull] this ProjectMetadataInstance projectMetadata)
        {
            // Instance metadata carries no import information, so it is always marked as imported.
            return new RdProjectMetadata(projectMetadata.Name, projectMetadata.EvaluatedValue, true);
        }

        [NotNull]
        public static List<RdProjectItem> Bind(this IEnumerable<ProjectItem> projectItems)
        {
            // Items with a null type or null include are skipped.
            return projectItems
                .Where(x => x.ItemType != null && x.EvaluatedInclude != null)
                .Select(Bind).ToList();
        }


        [NotNull]
        public static RdProjectItem Bind([NotNull] this ProjectItem projectItem)
        {
            // The item is never null here, so GetItemId returns either a this-project id or an
            // imported id.
            var projectItemId = GetItemId(projectItem, null);
            return new RdProjectItem(projectItemId, projectItem.EvaluatedInclude, projectItem.Metadata.Bind());
        }

        [NotNull]
        public static List<RdProjectMetadata> Bind(this IEnumerable<ProjectMetadata> projectMetadatas)
        {
            return projectMetadatas
                .Where(x => x.Name != null && x.EvaluatedValue != null)
                .Select(Bind).ToList();
        }


    [NotNull]
    public static RdProjectMetadata Bind([NotNull] this ProjectMetadata projectMetadata)
    {
      // Unlike instance metadata, this keeps the metadata's own IsImported flag.
      return new RdProjectMetadata(projectMetadata.Name, projectMetadata.EvaluatedValue, projectMetadata.IsImported);
    }
  }
}
