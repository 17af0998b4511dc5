using JetBrains.dotCover.Core.Filtering.Model.Interface;

namespace JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface
{
  /// <summary>
  /// The filters that a coverage run of an application, started outside any solution, follows.
  /// </summary>
  public interface ICoverApplicationFiltersProvider : IFiltersProvider
  {
  }
}
