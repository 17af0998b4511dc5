/*
 * Nests subgroups under one value of a grouping property so that a grouped filter list can have
 * more than one level. It holds only the three values passed to its constructor, and their private
 * setters are not called anywhere else here.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters
{
  using System.Collections.Generic;

  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;

  public class FiltersMetagroupPresenter : IFiltersMetagroupPresenter
  {
    public FiltersMetagroupPresenter(
      FiltersGroupingProperty groupingProperty, 
      object groupingPropertyValue,
      IEnumerable<IFiltersGroupPresenterBase> subgroups)
    {
      GroupingProperty = groupingProperty;
      GroupingPropertyValue = groupingPropertyValue;
      Subgroups = subgroups;
    }

    public FiltersGroupingProperty GroupingProperty { get; private set; }
 
    public object GroupingPropertyValue { get; private set; }
 
    public IEnumerable<IFiltersGroupPresenterBase> Subgroups { get; private set; }
  }
}
