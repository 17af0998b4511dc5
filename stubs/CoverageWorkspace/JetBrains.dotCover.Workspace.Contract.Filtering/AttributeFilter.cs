// Stand-in for the coverage workspace's attribute filter, as remote contracts carry it.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class AttributeFilter
  {
  }
}
