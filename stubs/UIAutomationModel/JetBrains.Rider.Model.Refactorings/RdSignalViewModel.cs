// Stand-in for the refactoring engine's view model of a button (the engine is not rebuilt): its click, which the engine
// handles.
using JetBrains.DataFlow;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdSignalViewModel
  {
    public ISimpleSignal Click { get; } = new SimpleSignal("RdSignalViewModel.Click");
  }
}
