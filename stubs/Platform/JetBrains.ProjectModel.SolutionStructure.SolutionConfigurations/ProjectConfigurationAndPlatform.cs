// Stand-in for the platform's configuration and platform of a project.

namespace JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations
{
  public class ProjectConfigurationAndPlatform
  {
    public ProjectConfigurationAndPlatform()
    {
    }

    /// <summary>A configuration and platform as a solution file writes them ("Debug|AnyCPU").</summary>
    public ProjectConfigurationAndPlatform(string configuration, string platform)
    {
      Configuration = configuration;
      Platform = platform;
    }

    public string Configuration { get; }

    public string Platform { get; }

    public override string ToString() => Configuration + "|" + Platform;
  }
}
