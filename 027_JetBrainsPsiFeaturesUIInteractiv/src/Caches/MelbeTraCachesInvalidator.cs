/*
 * Watches a key-value cache database for its whole lifetime. When the database reports a failed
 * integrity check, it is marked for removal on close, a warning is logged and the user is asked to
 * restart the shell. Subclasses only choose which database is watched.
 */
using JetBrains.Application;
using JetBrains.Application.I18n;
using JetBrains.Application.Notifications;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.UI.Components;
using JetBrains.Diagnostics;
using JetBrains.Util;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Caches
{
  public abstract class MelbeTraCachesInvalidator
  {
    protected MelbeTraCachesInvalidator(Lifetimes.Lifetime lifetime, IKeyValueDb db, ApplicationRestartNotification restartHost)
    {
      // The subscription lasts as long as the given lifetime, and every status other than
      // CacheIntegrityCheckFailed is ignored.
      db.Status.Advise(lifetime, status =>
      {
        if (status == KeyValueDbStatus.CacheIntegrityCheckFailed)
        {
          db.RemoveOnClose = true;
          Logger.GetLogger(GetType()).Warn("Caches corrupted");
          restartHost.RequestRestartShell(Strings._CachesSeemsToBeCorrupted_Text.Format(LocalizedStringExtensions.NON_LOCALIZABLE("MelbeTra")),
            null);
        }
      });
    }
  }
}
