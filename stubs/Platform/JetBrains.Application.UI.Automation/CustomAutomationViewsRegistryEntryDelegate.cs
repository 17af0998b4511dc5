// Stand-in for the platform's registration of a view of a view model type, of a kind, in the IDE's registry of views.
namespace JetBrains.Application.UI.Automation
{
  public delegate void CustomAutomationViewsRegistryEntryDelegate(System.Type automationType, System.Type viewType, ViewKind kind);
}
