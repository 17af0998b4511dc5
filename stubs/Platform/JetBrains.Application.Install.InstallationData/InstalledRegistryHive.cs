// Stand-in for the platform's installer data: the registry's hives that installed keys go under.
namespace JetBrains.Application.Install.InstallationData
{
  public enum InstalledRegistryHive
  {
    ClassesRoot
  }
}
