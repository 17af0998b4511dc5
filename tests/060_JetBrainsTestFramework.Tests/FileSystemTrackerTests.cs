/*
 * Tests the test file system tracker's handling of lost watcher events. After a simulated buffer
 * overflow, a rescan reports again a file whose change was already cleared, unless pending rescans
 * are turned off. The synchronous rescanner holds a scan while suspended and runs it once
 * released. Each test gets a fresh temporary folder and lifetime from SetUp, and TearDown removes
 * both.
 */
using System;
using System.IO;
using JetBrains.Application.FileSystemTracker;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Components;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  /// <summary>The test file system tracker, whose rescans (after a watcher lost events) run at once, as a test makes it.</summary>
  [TestFixture]
  public class FileSystemTrackerTests
  {
    /// <summary>
    /// Owns the trackers and rescanners of one test; ended in TearDown.
    /// </summary>
    private LifetimeDefinition myLifetime;
    private FileSystemPath myFolder;

    [SetUp]
    public void CreateFolder()
    {
      myLifetime = new LifetimeDefinition();
      // A random folder name keeps tests from seeing each other's files.
      myFolder = FileSystemPath.Parse(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tracker-" + Path.GetRandomFileName())).FullName);
    }

    [TearDown]
    public void DeleteFolder()
    {
      // The lifetime ends first so that watchers stop before the folder they follow is deleted.
      myLifetime.Terminate();
      Directory.Delete(myFolder.FullPath, true);
    }

    /// <summary>
    /// Expected change for CheckInvariantOnAccumulatedChanges: an ADDED change with the same old
    /// and new path and a null predicate.
    /// </summary>
    private static Tuple<RelativePath, RelativePath, FileSystemChangeType, Func<bool>> Added(string name) =>
      Tuple.Create(RelativePath.Parse(name), RelativePath.Parse(name), FileSystemChangeType.ADDED, (Func<bool>) null);

    /// <summary>A file written in the followed folder, which the watcher tells of; its changes are then cleared.</summary>
    private static FileSystemPath WriteFileSeenAndCleared(FileSystemTrackerTestImpl tracker, FileSystemPath folder)
    {
      var file = folder / "new.txt";
      file.WriteAllText("new");
      // Wait until the watcher reports the file, then sleep so later events for the same write
      // arrive before ClearChanges; otherwise they could show up as a change after the clear.
      tracker.WaitForChangesIn(file);
      System.Threading.Thread.Sleep(300);
      tracker.ClearChanges();
      return file;
    }

    [Test]
    public void AfterLostEventsTheRescanSeesTheNewFile()
    {
      // The scheduler delegate runs each payload at once, so a rescan finishes inside the call
      // that triggers it. The false flag, against true in the next test, is what leaves pending
      // rescans on.
      var tracker = new FileSystemTrackerTestImpl(myLifetime.Lifetime, false, payload => payload());
      var cookie = tracker.AdviseDirectoryChanges(myFolder);
      var file = WriteFileSeenAndCleared(tracker, myFolder);
      Assert.That(tracker.HasChange(file), Is.False);

      // The lost events make the tracker rescan the followed folder, which finds new.txt again as
      // added.
      tracker.SimulateEventsBufferOverflow(cookie);

      Assert.That(tracker.HasChange(file), Is.True);
      Assert.That(tracker.CheckInvariantOnAccumulatedChanges(myFolder, new[] {Added("new.txt")}, out var message), Is.True, message);
      // A change the tracker never saw makes the check fail, and the message names the lacking
      // change.
      Assert.That(tracker.CheckInvariantOnAccumulatedChanges(myFolder, new[] {Added("other.txt")}, out message), Is.False);
      Assert.That(message, Is.EqualTo("Lacking change: <OldPath:other.txt, NewPath: other.txt, Type: ADDED>."));
    }

    [Test]
    public void WithPendingRescansDisabledLostEventsAreOnlyLogged()
    {
      var tracker = new FileSystemTrackerTestImpl(myLifetime.Lifetime, true, payload => payload());
      var cookie = tracker.AdviseDirectoryChanges(myFolder);
      var file = WriteFileSeenAndCleared(tracker, myFolder);

      tracker.SimulateEventsBufferOverflow(cookie);

      // With the flag set, the overflow is only logged, so the change cleared before stays
      // cleared.
      Assert.That(tracker.HasChange(file), Is.False);
    }

    [Test]
    public void TheSynchronousRescannerHoldsScansWhileSuspended()
    {
      var suspended = new Property<bool>("Suspended", true);
      // The rescanner starts suspended, because the property is created as true.
      var rescanner = new TestDirectoryRescannerSynchronous(myLifetime.Lifetime, _ => false, suspended, Logger.GetLogger(typeof(FileSystemTrackerTests)));
      // The snapshot is taken before new.txt exists, so the rescan compares against it and reports
      // the file as added.
      rescanner.TakeSnapshot(myFolder);
      (myFolder / "new.txt").WriteAllText("new");
      FileSystemEvent[] found = null;

      // While suspended, the callback is not called at all.
      rescanner.Rescan(myFolder, events => found = events);
      Assert.That(found, Is.Null);
      // Releasing the suspension runs the held scan at once, which yields exactly one ADDED event
      // for new.txt.
      suspended.Value = false;

      Assert.That(found, Has.Length.EqualTo(1));
      Assert.That(found[0].Type, Is.EqualTo(FileSystemEvent.ChangeType.ADDED));
      Assert.That(found[0].Path, Is.EqualTo(myFolder / "new.txt"));
    }
  }
}
