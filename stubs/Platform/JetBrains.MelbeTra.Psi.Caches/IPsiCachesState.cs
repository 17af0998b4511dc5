// Stand-in for the language engine's state of the code model's caches (an engine, not rebuilt): whether their first
// building after the solution opened has finished.
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface IPsiCachesState
  {
    IProperty<bool> IsInitialUpdateFinished { get; }
  }
}
