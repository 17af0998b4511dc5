/*
 * Builds a component container from the catalog of an environment zone of the launcher, with a
 * fresh host for each test. Tests store snapshot files through the live settings storage and then
 * check what the recent snapshots collection lists. The collection loads asynchronously, so each
 * test pumps the dispatcher until the expected count appears. Teardown ends the container's
 * lifetime and then deletes the temporary folder and the host's folder, so stored state does not
 * carry over from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Common.Util.Snapshot.Recent;
using JetBrains.DotTraceLauncher.Descriptors;
using JetBrains.Lifetimes;
using JetBrains.Platform.Util;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.LiveCollection;
using JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Profiler.ProfilingSessions.Tests
{
  /// <summary>
  /// The recent snapshots' list as the launcher's components make it: the catalog of the launcher's environment zone, with
  /// a host of its own whose store of recent snapshots is new.
  /// </summary>
  [TestFixture]
  public class RecentSnapshotsCollectionTests
  {
    private LifetimeDefinition myLifetime;
    private ComponentContainer myShell;
    private HostInfo myHost;
    private string myFolder;

    [SetUp]
    public void StartShell()
    {
      // A new host name for each test gives a host folder, and so a store of recent snapshots,
      // that no other test has written to.
      myHost = new HostInfo("RecentSnapshotsTests" + Guid.NewGuid().ToString("N"), "", 1, false);
      // Kept apart from setup so that a test can restart the components with the same host and
      // read what the earlier container stored.
      StartComponents();
      myFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "recent-" + Path.GetRandomFileName())).FullName;
    }

    private void StartComponents()
    {
      myLifetime = new LifetimeDefinition();
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IDotTraceLauncherEnvironmentZone));
      myShell = new ComponentContainer(myLifetime.Lifetime, catalog).Register(myHost);
    }

    [TearDown]
    public void StopShell()
    {
      myLifetime.Terminate();
      Directory.Delete(myFolder, true);
      // The host folder exists only if something was stored, hence the check.
      var hostFolder = CompanyGlobalHostFolderLocations.GetHostFolder(myHost);
      if (hostFolder.ExistsDirectory)
        Directory.Delete(hostFolder.FullPath, true);
    }

    /// <summary>
    /// Single throws unless the container holds exactly one component of the type.
    /// </summary>
    private T Get<T>() => myShell.GetComponents<T>().Single();

    private IRecentSnapshot Store(string name)
    {
      var file = Path.Combine(myFolder, name + ".dtp");
      File.WriteAllText(file, "snapshot of " + name);
      // Each file gets real content and is stored under its own name, which the tests later use to
      // find it.
      return Get<LiveSettingsRecentSnapshotsStorage>().AddSnapshot(FileSystemPath.Parse(file), name,
        new RecentSnapshotInfo(name, DateTime.UtcNow.AddSeconds(-1), DateTime.UtcNow), new ProfileConfiguration());
    }

    private static void PumpUntil(Func<bool> condition)
    {
      // Runs the dispatcher in 20 ms slices for up to 20 seconds so the work the collection posts
      // to it gets done. The last check fails the test if the condition never held.
      var end = DateTime.Now.AddSeconds(20);
      while (!condition() && DateTime.Now < end)
        JetDispatcher.Run(TimeSpan.FromMilliseconds(20));
      Assert.That(condition(), Is.True);
    }

    [Test]
    public void TheStoredSnapshotsAreListedOnceSizedAndATemporaryOneIsRemovedWithItsFile()
    {
      Store("first");
      Store("second");
      IRecentSnapshotsCollection collection = Get<RecentSnapshotsCollection>();

      var loading = collection.ForceInitializeAsync();
      // Waiting only for the task would not be enough; the test also waits until the count is
      // reached.
      PumpUntil(() => loading.IsCompleted && collection.Snapshots.Count == 2);

      Assert.That(collection.Snapshots.Select(s => s.Name.Value), Is.EquivalentTo(new[] {"first", "second"}));
      // Snapshots added this way count as temporary, so both also appear here.
      Assert.That(collection.TempSnapshots.Count, Is.EqualTo(2));
      var first = collection.Snapshots.Single(s => s.Name.Value == "first");
      // With the default arguments the removal also deletes the file, which the next line checks.
      Assert.That(collection.TryRemoveSnapshot(first), Is.True);
      Assert.That(File.Exists(Path.Combine(myFolder, "first.dtp")), Is.False);
      Assert.That(collection.Snapshots.Select(s => s.Name.Value), Is.EqualTo(new[] {"second"}));
      Assert.That(collection.TempSnapshots.Select(s => s.Name.Value), Is.EqualTo(new[] {"second"}));
    }

    [Test]
    public void ATemporarySnapshotTakenOffTheListStaysStoredAndTemporary()
    {
      Store("first");
      IRecentSnapshotsCollection collection = Get<RecentSnapshotsCollection>();
      var loading = collection.ForceInitializeAsync();
      PumpUntil(() => loading.IsCompleted && collection.Snapshots.Count == 1);

      // Without removal from disk, the snapshot leaves the list but stays among the temporary
      // ones, hidden, and keeps its file.
      Assert.That(collection.TryRemoveSnapshot(collection.Snapshots.Single(), removeFromDisk: false), Is.True);

      Assert.That(collection.Snapshots, Is.Empty);
      Assert.That(collection.TempSnapshots.Single().ShowInList.Value, Is.False);
      Assert.That(File.Exists(Path.Combine(myFolder, "first.dtp")), Is.True);
    }

    [Test]
    public void AStoredSnapshotThatCannotBeReadIsDroppedAndTheOthersAreListed()
    {
      Store("first");
      Store("second");
      // The launcher stops, the first snapshot's stored state is damaged, and the launcher starts again.
      myLifetime.Terminate();
      var model = Path.Combine(CompanyGlobalHostFolderLocations.GetHostFolder(myHost).FullPath, "dotTrace", "recentSnapshots.model");
      var document = XDocument.Load(model);
      // Finds the key that has an entry whose value is "first", then sets that key's State entry
      // to "Damaged".
      document.Root.Elements("Key").Single(key => key.Elements("Entry").Any(entry => (string) entry.Attribute("Value") == "first"))
        .Elements("Entry").Single(entry => (string) entry.Attribute("Name") == "State").SetAttributeValue("Value", "Damaged");
      document.Save(model);
      // Restarts with the same host, so the new container reads the edited store.
      StartComponents();

      IRecentSnapshotsCollection collection = Get<RecentSnapshotsCollection>();
      var loading = collection.ForceInitializeAsync();
      PumpUntil(() => loading.IsCompleted && collection.Snapshots.Count == 1);
      Assert.That(collection.Snapshots.Single().Name.Value, Is.EqualTo("second"));
    }
  }
}
