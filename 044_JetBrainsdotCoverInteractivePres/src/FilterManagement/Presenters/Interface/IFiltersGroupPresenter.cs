/*
 * Leaf filter group that holds filters and an edit command, on top of the grouping key it inherits
 * from the base.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IFiltersGroupPresenter : IFiltersGroupPresenterBase
  {
    IEnumerable<IFilterPresenter> Filters { get; }
    ICommand EditSelectedFilter { get; }
  }
}
