// Stand-in for the profiler's scope of the coverage core's injection: the pattern filters that include or exclude code,
// and the filters of the attributes whose code is not covered.
namespace JetBrains.Profiler.Windows.Info
{
  public class InjectScope
  {
    public PatternFilter[] PatternFilters { get; set; }

    public AttributeFilterPattern[] DenyAttributeFilters { get; set; }
  }
}
