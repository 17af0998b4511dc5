// Stand-in for the platform's entry of the IDE's registry of views: it registers views of view model types (the
// registry is the host's).
namespace JetBrains.Application.UI.Automation
{
  public interface ICustomAutomationViewsRegistryEntry
  {
    void OnRegister(CustomAutomationViewsRegistryEntryDelegate registrar);
  }
}
