// Stand-in for the coverage workspace's set of coverage filters of a launch, as remote contracts carry it.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class CoverageFilterSet
  {
  }
}
