/*
 * Marks, for each thread, that a local history revert is in progress: the constructor sets a
 * thread-static slot, Dispose clears it, and Exists reads it. Creating a second cookie on the same
 * thread before disposing the first one throws.
 */
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public class LocalHistoryRevertCookie : System.IDisposable
  {
    [CanBeNull]
    [System.ThreadStatic]
    private static LocalHistoryRevertCookie ourCookie;

    public LocalHistoryRevertCookie()
    {
      if (ourCookie != null)
        throw new System.InvalidOperationException("LocalHistoryRevertCookie already exists");
      ourCookie = this;
    }


    public void Dispose()
    {
      // Clears only the calling thread's slot, so disposing on a thread other than the one that
      // created the cookie leaves the creator's slot set.
      ourCookie = null;
    }

    public static bool Exists()
    {
      return ourCookie != null;
    }
  }
}
