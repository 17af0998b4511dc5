// Stand-in for the coverage tool's provider of the filters that continuous testing's coverage follows; the synchronizer
// only hands it on.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.ContinuousTesting.HostProvider
{
  public interface IContinuousTestingFiltersProvider
  {
  }
}
