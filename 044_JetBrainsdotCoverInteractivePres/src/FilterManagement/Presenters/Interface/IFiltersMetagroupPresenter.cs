/*
 * Group whose members are further groups of the base type, which allows grouping to nest.
 */
using System.Collections.Generic;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IFiltersMetagroupPresenter : IFiltersGroupPresenterBase
  {
    IEnumerable<IFiltersGroupPresenterBase> Subgroups { get; }
  }
}
