// Stand-in for the coverage tool's contexts in which a coverage configuration is made and edited.
namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public enum ConfigurationContext
  {
    Common
  }
}
