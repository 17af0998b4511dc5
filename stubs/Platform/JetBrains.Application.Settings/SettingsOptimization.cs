// Stand-in for the platform's choices of how settings are read and written; the stand-in's store has one way.
namespace JetBrains.Application.Settings
{
  public enum SettingsOptimization
  {
    OptimizeDefault
  }
}
