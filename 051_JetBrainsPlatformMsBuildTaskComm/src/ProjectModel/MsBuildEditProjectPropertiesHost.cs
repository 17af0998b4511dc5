/*
 * Answers an edit-properties session by evaluating an MSBuild project file with the session's
 * global properties and publishing its properties, related files and per-configuration property
 * sets. HandleSession loads the project once. CreateConfigurations then reloads it for each
 * distinct property-group condition that names Configuration or Platform, overriding those global
 * properties. ParseCondition turns a condition of the form '$(A)|$(B)' == 'x|y' into a
 * case-insensitive name-to-value map, which both CreateConfigurations and Matches use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.MsBuild.TaskCommon.EditProperties;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;
using Microsoft.Build.Evaluation;
using Project = Microsoft.Build.Evaluation.Project;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel
{
  public class MsBuildEditProjectPropertiesHost
  {
    [SuppressMessage("MelbeTra", "StringLiteralTypo")]
    public static Regex ConditionMatcher = new Regex("'(?<left>.*)' == '(?<right>.*)'");
    public static Regex PropertyMatcher = new Regex("\\$\\((?<name>.*)\\)");

    private readonly IProjectCollectionFactory myProjectCollectionFactory;
    private readonly ILogger myLogger;

    public MsBuildEditProjectPropertiesHost(IProjectCollectionFactory projectCollectionFactory)
    {
      myProjectCollectionFactory = projectCollectionFactory;
      myLogger = JetBrains.Util.Logging.Logger.GetLogger("Properties");
    }

    public void HandleSession(Lifetime lifetime, RdEditProjectPropertiesSession session, ToolsetContext toolsetContext)
    {
      myLogger.Info("Handle edit properties session for {0}", session.ProjectFilePath.QuoteIfNeeded());

      var projectFile = FileSystemPath.Parse(session.ProjectFilePath);

      var buildManager = new BuildManager();
      // The build manager and the collection are both tied to the lifetime and disposed when it
      // ends.
      lifetime.AddDispose(buildManager);
      var collection = myProjectCollectionFactory.Create();
      lifetime.AddDispose(collection);
      collection.UnloadAllProjects();

      // ToDictionary throws ArgumentException if the session lists the same property name twice;
      // keys here compare case-sensitively.
      var propertiesMap = session.Properties.ToDictionary(x => x.Name, x => x.Value);
      var loadedProject = collection.LoadProject(projectFile.FullPath, propertiesMap, null);
      var projectInstance = buildManager.GetProjectInstanceForBuild(loadedProject);
      var projectProperties = Bindings.BindProperties(loadedProject.Properties, projectInstance.Properties);

      // Related files and base properties are taken before CreateConfigurations, which unloads
      // every project in the collection, including loadedProject.
      var traverser = new ProjectImportTraverser(projectFile, projectInstance);
      var configurations = CreateConfigurations(loadedProject, collection, projectFile, propertiesMap, buildManager);

      var result = new RdEditProjectProperties(
        traverser.GetRelatedFiles().Select(x => x.Name).ToList(),
        configurations,
        projectProperties
      );

      session.EvaluatedResult.Value = result;
    }

    List<RdEditProjectPropertiesConfiguration> CreateConfigurations(Project loadedProject, ProjectCollection collection, FileSystemPath projectFilePath,
      Dictionary<string, string> propertiesMap, BuildManager buildManager)
    {
      var groups = loadedProject.Xml.PropertyGroups;
      // Groups sharing a condition text collapse into one configuration; conditions that name
      // neither property, or do not parse, yield null and are dropped.
      return groups.GroupBy(x => x.Condition).SelectNotNull(x => {
        var condition = x.Key;
        var conditions = ParseCondition(condition);
        if (conditions.ContainsKey("Configuration") || conditions.ContainsKey("Platform"))
        {
          collection.UnloadAllProjects();

          // A case-insensitive copy, so a session property spelled "configuration" is overwritten
          // instead of kept beside the new key.
          var map = new Dictionary<string, string>(propertiesMap, StringComparer.InvariantCultureIgnoreCase);
          var configuration = conditions.TryGetValue("Configuration");
          var platform = conditions.TryGetValue("Platform");
          if (configuration != null) map["Configuration"] = configuration;
          if (platform != null) map["Platform"] = platform;

          var project = collection.LoadProject(projectFilePath.FullPath, map, null);
          var instance = buildManager.GetProjectInstanceForBuild(project);
          var projectProperties = Bindings.BindProperties(project.Properties, instance.Properties);
          // A condition naming only one of the two properties leaves the other at its session value
          // in the map and empty in the result.
          return new RdEditProjectPropertiesConfiguration(platform ?? "", configuration ?? "", projectProperties);
        }
        return null;
      }).ToList();
    }

    [NotNull]
    static Dictionary<string, string> ParseCondition([NotNull] string condition)
    {
      var conditionMatch = ConditionMatcher.Match(condition);
      // A condition without a quoted == comparison gives an empty map.
      if (!conditionMatch.Success) return new Dictionary<string, string>();

      var left = conditionMatch.Groups["left"];
      var right = conditionMatch.Groups["right"];

      var leftParts = left.Value.Split('|');
      // Example: '$(Configuration)|$(Platform)' == 'Debug|AnyCPU' gives the names Configuration
      // and Platform and the values Debug and AnyCPU, zipped into {Configuration: Debug, Platform:
      // AnyCPU}. Left parts without a $(...) reference are dropped, so the counts differ and the
      // map is empty.
      var propertyNamesParts = leftParts.SelectNotNull(x => {
        var propertyMatch = PropertyMatcher.Match(x);
        return propertyMatch.Success ? propertyMatch.Groups["name"].Value : null;
      }).ToArray();

      var rightParts = right.Value.Split('|');

      if (propertyNamesParts.Length != rightParts.Length) return new Dictionary<string, string>();

      // Two names that differ only by case make ToDictionary throw ArgumentException, because the
      // comparer treats them as one key.
      return propertyNamesParts.Zip(rightParts, (x, y) => new {x, y}).ToDictionary(x => x.x, x => x.y, StringComparer.InvariantCultureIgnoreCase);
    }

    public static bool Matches(string condition, string platform, string configuration)
    {
      var conditions = ParseCondition(condition);
      // Lowercase keys still match because the map is case-insensitive; a missing key counts as
      // "", so '$(Configuration)' == 'Release' matches platform "" and configuration "Release".
      return (conditions.TryGetValue("configuration") ?? "") == configuration && (conditions.TryGetValue("platform") ?? "") == platform;
    }
  }
}
