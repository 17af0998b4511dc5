// Stand-in for the coverage workspace's attribute filter, as remote contracts carry it: the mask of the attribute's
// class, and whether the filter is on.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class AttributeFilter
  {
    public AttributeFilter(string classMask, bool isEnabled)
    {
      ClassMask = classMask;
      IsEnabled = isEnabled;
    }

    public string ClassMask { get; }
    public bool IsEnabled { get; }
  }
}
