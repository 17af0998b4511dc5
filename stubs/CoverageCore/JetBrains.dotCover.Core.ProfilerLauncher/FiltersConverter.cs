// Stand-in for the coverage tool's converter of the user's filters into the coverage core's: only the filters that are
// on go, the including ones first.
using System.Linq;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.Info;

namespace JetBrains.dotCover.Core.ProfilerLauncher
{
  public static class FiltersConverter
  {
    public static PatternFilter[] ToProfilerFilters(CoverageFilterSet filters) =>
      filters.IncludeFilters.Where(filter => filter.IsEnabled).Select(filter => ToProfilerFilter(filter, FilterType.Include))
        .Concat(filters.ExcludeFilters.Where(filter => filter.IsEnabled).Select(filter => ToProfilerFilter(filter, FilterType.Exclude)))
        .ToArray();

    public static AttributeFilterPattern[] ToProfilerFilters(AttributeFilterSet filters) =>
      filters.ExcludeFilters.Where(filter => filter.IsEnabled).Select(filter => new AttributeFilterPattern {ClassMask = filter.ClassMask}).ToArray();

    private static PatternFilter ToProfilerFilter(CoverageFilter filter, FilterType type) => new PatternFilter
    {
      Type = type,
      ModuleMask = filter.ModuleMask,
      NamespaceMask = filter.NamespaceMask,
      ClassMask = filter.ClassMask,
      FunctionMask = filter.FunctionMask
    };
  }
}
