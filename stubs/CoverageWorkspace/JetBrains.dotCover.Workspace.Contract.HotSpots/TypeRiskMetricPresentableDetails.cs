// Stand-in for the coverage workspace's details of a hot spot, shown in its tool tip.
namespace JetBrains.dotCover.Workspace.Contract.HotSpots
{
  public class TypeRiskMetricPresentableDetails
  {
  }
}
