// Stand-in for the solution builder's active configuration of each of a collection of projects (those that have one).
using System.Collections.Generic;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model
{
  public sealed class ProjectCollectionActiveConfiguration
  {
    private readonly IDictionary<ProjectWithData, ProjectConfigurationAndPlatform> myConfigurations;

    public ProjectCollectionActiveConfiguration(IDictionary<ProjectWithData, ProjectConfigurationAndPlatform> configurations)
    {
      myConfigurations = configurations;
    }

    /// <summary>Null for a project that has none.</summary>
    public ProjectConfigurationAndPlatform TryGetConfiguration(ProjectWithData project) =>
      myConfigurations.TryGetValue(project, out var configuration) ? configuration : null;
  }
}
