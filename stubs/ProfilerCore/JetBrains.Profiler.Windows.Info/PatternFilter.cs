// Stand-in for the profiler's pattern filter of covered code: masks (* as a wildcard) of the module, the namespace, the
// class and the function, and whether the code they match is included or excluded.
using JetBrains.Profiler.Windows.Argument;

namespace JetBrains.Profiler.Windows.Info
{
  public class PatternFilter
  {
    public FilterType Type { get; set; }

    public string ModuleMask { get; set; }

    public string NamespaceMask { get; set; }

    public string ClassMask { get; set; }

    public string FunctionMask { get; set; }
  }
}
