// Stand-in for the platform's wait for the code model's caches with a cancel button (its text for the host's dialog).
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiCachesWaitEx
  {
    public static bool WaitForCaches(this IPsiCaches caches, string reason, string cancelButtonContent) => caches.WaitForCaches(reason);
  }
}
