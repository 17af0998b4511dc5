// Stand-in for the platform's build settings of a managed project: what all its configurations share.
namespace JetBrains.ProjectModel.Properties.Managed
{
  public class ManagedProjectBuildSettings : IManagedProjectBuildSettings
  {
    public string ApplicationType { get; set; }

    public string DefaultNamespace { get; set; }

    public string PlatformTarget { get; set; }

    public string[] ImportedNamespaces { get; set; }

    public string OutputAssemblyName { get; set; }

    public ProjectOutputType OutputType { get; set; }
  }
}
