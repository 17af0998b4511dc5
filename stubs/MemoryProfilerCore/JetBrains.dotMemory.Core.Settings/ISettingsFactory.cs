// Stand-in for the memory profiler's factory of the model's settings.
namespace JetBrains.dotMemory.Core.Settings
{
  public interface ISettingsFactory
  {
  }
}
