// Stand-in for the coverage tool's options of its host controller for finding faults: whether the intermediate data of a
// run is kept.
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.HostProvider
{
  public interface ICoverageHostControllerDebugModeOptions
  {
    bool KeepIntermediateData { get; }
  }
}
