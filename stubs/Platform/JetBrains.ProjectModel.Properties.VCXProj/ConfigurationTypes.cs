// Stand-in for the platform's kinds of output of a C++ configuration.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum ConfigurationTypes
  {
    NotSet,
    Application,
    DynamicLibrary,
    StaticLibrary,
    Generic
  }
}
