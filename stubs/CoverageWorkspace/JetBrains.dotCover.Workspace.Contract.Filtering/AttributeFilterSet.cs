// Stand-in for the coverage workspace's set of attribute filters of a launch, as remote contracts carry it.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class AttributeFilterSet
  {
  }
}
