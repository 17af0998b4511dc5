// Stand-in for the platform's target platform of a project as MSBuild names it (identifier and version).
namespace JetBrains.ProjectModel.Properties.CPP
{
  public class TargetPlatformData
  {
    public TargetPlatformData(string identifier, string version)
    {
      Identifier = identifier;
      Version = version;
    }

    public string Identifier { get; }

    public string Version { get; }
  }
}
