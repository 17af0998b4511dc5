// Stand-in for the coverage workspace's coverage filter, as remote contracts carry it: masks of the module, the
// class and the function, and whether the filter is on.
namespace JetBrains.dotCover.Workspace.Contract.Filtering
{
  public class CoverageFilter
  {
    public CoverageFilter(string moduleMask, string namespaceMask, string classMask, string functionMask, bool isEnabled)
    {
      ModuleMask = moduleMask;
      NamespaceMask = namespaceMask;
      ClassMask = classMask;
      FunctionMask = functionMask;
      IsEnabled = isEnabled;
    }

    public string ModuleMask { get; }
    public string NamespaceMask { get; }
    public string ClassMask { get; }
    public string FunctionMask { get; }
    public bool IsEnabled { get; }
  }
}
