// Stand-in for the language engine's caches of a solution's code model: the stand-ins keep none, so they are always up
// to date.
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesCachesEx
  {
    private static readonly IPsiCaches ourCaches = new UpToDateCaches();
    private static readonly IPsiCachesState ourCachesState = new UpToDateCachesState();

    extension(IPsiServices services)
    {
      public IPsiCaches Caches => services as IPsiCaches ?? ourCaches;

      /// <summary>The state of the caches: kept by none, their first building has always finished.</summary>
      public IPsiCachesState CachesState => services as IPsiCachesState ?? ourCachesState;
    }

    private sealed class UpToDateCachesState : IPsiCachesState
    {
      public JetBrains.DataFlow.IProperty<bool> IsInitialUpdateFinished { get; } =
        new JetBrains.DataFlow.Property<bool>("PsiCachesState.IsInitialUpdateFinished", true);
    }

    private sealed class UpToDateCaches : IPsiCaches
    {
      public void Update()
      {
      }

      public bool WaitForCaches(string reason) => true;
    }
  }
}
