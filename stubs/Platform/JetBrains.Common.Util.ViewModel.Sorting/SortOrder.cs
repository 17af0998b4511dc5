// Stand-in for the profiler tools' common order of a sorted column.
namespace JetBrains.Common.Util.ViewModel.Sorting
{
  public enum SortOrder
  {
    None,
    Ascending,
    Descending
  }
}
