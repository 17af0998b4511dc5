// Stand-in for the coverage tool's provider of the filters set for the open solution.
using JetBrains.dotCover.Core.Filtering.Model.Interface;

namespace JetBrains.dotCover.Ide.Core.Filtering.Model.Interface
{
  public interface ISolutionFiltersProvider : IFiltersProvider
  {
  }
}
