// Stand-in for the platform's definition of a solution read from its file: its projects (solution folders left out)
// with their sections, the solution's configurations, and the configuration of each project in each of them (its
// ActiveCfg).
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionStructure.SolutionDefinitions
{
  public sealed class SolutionDefinition
  {
    private static readonly Guid ourSolutionFolderType = new Guid("2150E333-8FDC-42A3-9474-1A3956D46DE8");
    private const string ActiveConfigurationSuffix = ".ActiveCfg";

    private readonly ISlnFile myFile;

    private SolutionDefinition(ISlnFile file)
    {
      myFile = file;
      foreach (var project in file.Projects.Where(project => project.ProjectTypeGuid != ourSolutionFolderType))
      {
        var definition = new RegularProjectDefinition(project.GetLocation(), project.ProjectGuid);
        foreach (var pair in project.ProjectSections)
        foreach (var section in pair.Value)
        {
          var sectionDefinition = new SectionDefinition(section.Name, section.Value);
          foreach (var property in section.Properties)
          foreach (var value in property.Value)
            sectionDefinition.Items.Add(new PropertyDefinition(property.Key, value));
          definition.Items.Add(sectionDefinition);
        }
        Items.Add(definition);
      }
    }

    /// <summary>Throws when the file can't be read as a solution file.</summary>
    public static SolutionDefinition Read(FileSystemPath path)
    {
      var file = SolutionFileParser.SolutionFileParser.ParseFile(path);
      if (file.HasErrors)
        throw new InvalidOperationException(file.ErrorMessage);
      return new SolutionDefinition(file);
    }

    public IList<SolutionDefinitionItem> Items { get; } = new List<SolutionDefinitionItem>();

    private IEnumerable<KeyValuePair<string, string>> GlobalProperties(string sectionName) =>
      myFile.GlobalSections[sectionName].SelectMany(section => section.Properties)
        .SelectMany(property => property.Value.Select(value => new KeyValuePair<string, string>(property.Key, value)));

    /// <summary>The solution's configurations, in the order of its file.</summary>
    public IList<ISolutionConfigurationAndPlatform> GetSolutionConfigurations() =>
      GlobalProperties("SolutionConfigurationPlatforms").Select(pair => (ISolutionConfigurationAndPlatform) SolutionConfigurationAndPlatform.Parse(pair.Key))
        .Distinct().ToList();

    /// <summary>For each project, its configuration in each of the solution's.</summary>
    public IDictionary<SolutionDefinitionItem, IDictionary<ISolutionConfigurationAndPlatform, ProjectConfigurationAndPlatform>> GetProjectConfigurations()
    {
      var projects = Items.OfType<RegularProjectDefinition>().ToDictionary(project => project.ProjectGuid);
      var result = new Dictionary<SolutionDefinitionItem, IDictionary<ISolutionConfigurationAndPlatform, ProjectConfigurationAndPlatform>>();
      foreach (var pair in GlobalProperties("ProjectConfigurationPlatforms"))
      {
        var dot = pair.Key.IndexOf('.');
        if (dot < 0 || !pair.Key.EndsWith(ActiveConfigurationSuffix, StringComparison.OrdinalIgnoreCase) ||
            !Guid.TryParse(pair.Key.Substring(0, dot), out var guid) || !projects.TryGetValue(guid, out var project))
          continue;
        var solutionConfiguration = SolutionConfigurationAndPlatform.Parse(pair.Key.Substring(dot + 1, pair.Key.Length - dot - 1 - ActiveConfigurationSuffix.Length));
        var projectConfiguration = SolutionConfigurationAndPlatform.Parse(pair.Value);
        if (!result.TryGetValue(project, out var configurations))
          result[project] = configurations = new Dictionary<ISolutionConfigurationAndPlatform, ProjectConfigurationAndPlatform>();
        configurations[solutionConfiguration] = new ProjectConfigurationAndPlatform(projectConfiguration.Configuration, projectConfiguration.Platform);
      }
      return result;
    }
  }
}
