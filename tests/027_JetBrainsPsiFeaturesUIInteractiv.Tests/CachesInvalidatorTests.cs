/*
 * Drives MelbeTraShellCachesInvalidator through the Status signal of a key-value database wrapped
 * in ShellCaches. An Opened status leaves the database alone. A CacheIntegrityCheckFailed status
 * marks the database for removal on close and posts one restart request. After the lifetime ends,
 * further failures post nothing.
 */
using JetBrains.Application.Notifications;
using JetBrains.Application.PersistentMap;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Caches;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class CachesInvalidatorTests
  {
    private sealed class CacheDb : IKeyValueDb
    {
      public ISignal<KeyValueDbStatus> Status { get; } = new Signal<KeyValueDbStatus>();
      public bool RemoveOnClose { get; set; }
    }

    [Test]
    public void CorruptShellCachesAreDroppedAndTheShellRestarts()
    {
      var lifetime = new LifetimeDefinition();
      var db = new CacheDb();
      var restart = new ApplicationRestartNotification();
      // The instance is not stored; it acts only through what it attached to db.Status for the
      // lifetime.
      new MelbeTraShellCachesInvalidator(lifetime.Lifetime, new ShellCaches(db), restart);

      db.Status.Fire(KeyValueDbStatus.Opened);
      Assert.That(db.RemoveOnClose, Is.False);
      Assert.That(restart.Requests, Is.Empty);

      db.Status.Fire(KeyValueDbStatus.CacheIntegrityCheckFailed);
      Assert.That(db.RemoveOnClose, Is.True);
      Assert.That(restart.Requests, Has.Count.EqualTo(1));

      lifetime.Terminate();
      db.Status.Fire(KeyValueDbStatus.CacheIntegrityCheckFailed);
      // The count stays at one because the reaction to Status ended with the lifetime.
      Assert.That(restart.Requests, Has.Count.EqualTo(1));
    }
  }
}
