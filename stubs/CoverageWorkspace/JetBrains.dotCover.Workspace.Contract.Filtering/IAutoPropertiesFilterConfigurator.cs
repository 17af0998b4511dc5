// Stand-in for the coverage workspace's filter of the coverage results that hides auto-properties' accessors.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  /// <summary>
  /// Hides the accessors of auto-properties from the coverage results, when the user asks.
  /// </summary>
  public interface IAutoPropertiesFilterConfigurator
  {
    void SetHideAutoProperties(bool hideAutoProperties);

    bool HasCurrentlyExcludedNodes();
  }
}
