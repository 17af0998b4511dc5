/*
 * Holds one group of filters that share a value of a grouping property. Its edit command does no
 * editing itself; it only raises SelectedFilterEditingRequired for whatever has subscribed.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Input;

  using JetBrains.Application.UI.Commands;
  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;

  public class FiltersGroupPresenter : IFiltersGroupPresenter
  {
    private ICommand myEditSelectedFilter;

    public FiltersGroupPresenter(
      FiltersGroupingProperty groupingProperty,
      object groupingPropertyValue, 
      IEnumerable<IFilterPresenter> filters)
    {
      GroupingProperty = groupingProperty;
      GroupingPropertyValue = groupingPropertyValue;
      // The sequence reference is kept exactly as passed.
      Filters = filters;
    }

    public FiltersGroupingProperty GroupingProperty { get; private set; }

    public object GroupingPropertyValue { get; private set; }

    public IEnumerable<IFilterPresenter> Filters { get; private set; }

    public ICommand EditSelectedFilter
    {
      get
      {
        // Created on the first read and reused after that. When the event has no subscribers,
        // running the command does nothing.
        return myEditSelectedFilter ?? (myEditSelectedFilter = new DelegateCommand(
          () =>
            {
              if (SelectedFilterEditingRequired != null)
                SelectedFilterEditingRequired();
            }));
      }
    }

    public event Action SelectedFilterEditingRequired;
  }
}
