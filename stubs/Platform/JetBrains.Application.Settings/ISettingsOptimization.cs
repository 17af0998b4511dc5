// Stand-in for the platform's choice of how settings are read (the stand-in's store has one way).
namespace JetBrains.Application.Settings
{
  public interface ISettingsOptimization
  {
  }
}
