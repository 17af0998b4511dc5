// Stand-in for the memory profiler's factory of the model's settings; the stand-in model reads no settings.
namespace JetBrains.dotMemory.Core.Settings
{
  public sealed class SettingsFactory : ISettingsFactory
  {
  }
}
