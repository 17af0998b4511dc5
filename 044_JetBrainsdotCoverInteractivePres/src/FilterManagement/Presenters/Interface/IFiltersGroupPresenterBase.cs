/*
 * Common part of every filter group: the grouping property and its value, typed as object.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IFiltersGroupPresenterBase
  {
    FiltersGroupingProperty GroupingProperty { get; }
    object GroupingPropertyValue { get; }
  }
}
