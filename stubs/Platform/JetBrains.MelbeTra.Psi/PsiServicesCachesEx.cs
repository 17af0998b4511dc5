// Stand-in for the language engine's caches of a solution's code model: the stand-ins keep none, so they are always up
// to date.
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesCachesEx
  {
    private static readonly IPsiCaches ourCaches = new UpToDateCaches();

    extension(IPsiServices services)
    {
      public IPsiCaches Caches => services as IPsiCaches ?? ourCaches;
    }

    private sealed class UpToDateCaches : IPsiCaches
    {
      public void Update()
      {
      }
    }
  }
}
