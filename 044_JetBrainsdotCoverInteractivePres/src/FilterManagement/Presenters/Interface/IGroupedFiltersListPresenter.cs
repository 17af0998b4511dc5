/*
 * Bindable grouped filter list whose grouping property is settable, with the allowable values
 * listed separately. Groups exposes the top-level groups.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IGroupedFiltersListPresenter : INotifyPropertyChanged
  {
    IEnumerable<FiltersGroupingProperty> AllowableGroupingProperties { get; }
    FiltersGroupingProperty GroupingProperty { get; set; }

    [UsedImplicitly]
    ICollection<IFiltersGroupPresenterBase> Groups { get; }
  }
}
