// Stand-in for the coverage workspace's coverage filter, as remote contracts carry it.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class CoverageFilter
  {
  }
}
