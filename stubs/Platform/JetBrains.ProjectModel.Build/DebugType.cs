// Stand-in for the platform's kinds of debug information of a configuration.
namespace JetBrains.ProjectModel.Build
{
  public enum DebugType
  {
    None,
    Full
  }
}
