// Stand-in for the project model's reference of a project to a .NET Core shared framework: its name or path and version.
namespace JetBrains.ProjectModel.Platforms
{
  public sealed class DotNetCoreFrameworkReference
  {
    public DotNetCoreFrameworkReference(string nameOrPath, string version)
    {
      NameOrPath = nameOrPath;
      Version = version;
    }

    public string NameOrPath { get; }
    public string Version { get; }
  }
}
