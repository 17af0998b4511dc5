// Stand-in for the platform's settings store.
namespace JetBrains.Application.Settings
{
  public interface ISettingsStore
  {
    IContextBoundSettingsStore BindToContextTransient(ContextRange contextRange);
  }
}
