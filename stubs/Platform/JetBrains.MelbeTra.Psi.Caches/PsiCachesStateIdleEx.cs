// Stand-in for the language engine's idleness of the code model's caches: idle once their first building has finished
// (the stand-ins' caches are built once, and not again).
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public static class PsiCachesStateIdleEx
  {
    extension(IPsiCachesState state)
    {
      public IProperty<bool> IsIdle => state.IsInitialUpdateFinished;
    }
  }
}
