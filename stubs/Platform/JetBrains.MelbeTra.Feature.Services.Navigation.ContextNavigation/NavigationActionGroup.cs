// Stand-in for the platform's groups of the navigations offered from a place in the code.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public enum NavigationActionGroup
  {
    Important,
    Blessed,
    Other
  }
}
