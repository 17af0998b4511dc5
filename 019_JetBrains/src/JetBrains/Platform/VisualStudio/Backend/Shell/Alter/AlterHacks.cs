/*
 * Holds process-wide flags as static ResourceCounter instances. Each flag's method hands out a
 * cookie from its counter, and the matching property is true while that counter's Value is above
 * zero. The class also tests alter runnables for requests that carry the write-lock marker.
 */
using System.Linq;
using JetBrains.Application.Alter;
using JetBrains.Util.Concurrency;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Alter
{
  public static class AlterHacks
  {
    private static readonly ResourceCounter ourSuppressCaretMovementOnDocumentChange = new ResourceCounter();
    private static readonly ResourceCounter ourInitialSyncCounter = new ResourceCounter();
    private static readonly ResourceCounter ourSyncCloseUndo = new ResourceCounter();

    public static ResourceCounterCookie SuppressCaretMovementOnDocumentChange()
    {
      return ourSuppressCaretMovementOnDocumentChange.Cookie();
    }

    public static bool IsSuppressMoveCaretOnDocumentChange
    {
      get { return ourSuppressCaretMovementOnDocumentChange.Value > 0; }
    }

    public static ResourceCounterCookie DocumentInitialSync()
    {
      return ourInitialSyncCounter.Cookie();
    }

    public static bool InDocumentInitialSnc
    {
      get { return ourInitialSyncCounter.Value > 0; }
    }

    /// <summary>
    /// Returns true as soon as any collected request implements IAlterRequestNeedWriteLockMarker,
    /// and false for a runnable with no requests.
    /// </summary>
    public static bool NeedWriteLock(IAlterRunnable runnable)
    {
      return AlterVisitorHelper.CollectRequests(runnable).Any(r => r is IAlterRequestNeedWriteLockMarker);
    }

    public static ResourceCounterCookie SyncCloseUndo()
    {
      return ourSyncCloseUndo.Cookie();
    }

    public static bool IsSyncUndoClose
    {
      get { return ourSyncCloseUndo.Value > 0; }
    }
  }
}
