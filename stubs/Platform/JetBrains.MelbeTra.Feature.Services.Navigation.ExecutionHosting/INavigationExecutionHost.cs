// Stand-in for the navigation engine's host that shows the results of a navigation (only handed on here).
namespace JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting
{
  public interface INavigationExecutionHost
  {
  }
}
