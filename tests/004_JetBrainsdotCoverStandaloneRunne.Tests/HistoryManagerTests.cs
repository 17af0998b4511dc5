/*
 * Tests the dotCover run history. A manager records launched configurations and opened snapshots
 * in an XML storage file. Generate then builds history nodes grouped per program and
 * recent-snapshot nodes. CreateManager builds the manager type by name through reflection, with
 * the services its constructor takes, and points its storage into the test's temporary folder.
 * Changes may reach the file after a call returns, so WaitFor and the damaged-storage test wait on
 * the Changed signal. The tests cover sharing through storage, grouping of runs, title shortening,
 * recovery from damaged storage and the menu of targets.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.HostParameters;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.StandaloneRunner.History.Tests
{
  [TestFixture]
  public class HistoryManagerTests
  {
    /// <summary>
    /// Terminated in TearDown, it ends the file tracker and the Changed subscriptions created on
    /// it.
    /// </summary>
    private LifetimeDefinition myLifetime;
    private FileSystemPath myFolder;

    [SetUp]
    public void SetUp()
    {
      myLifetime = new LifetimeDefinition();
      myFolder = FileSystemDefinition.CreateTemporaryDirectory(null);
      // The user's settings folder, where the manager looks first, is kept inside the test's folder.
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", myFolder.Combine("config").FullPath);
    }

    [TearDown]
    public void TearDown()
    {
      myLifetime.Terminate();
      Directory.Delete(myFolder.FullPath, true);
    }

    /// <summary>Made as the component container makes the shell components, on the storage that the host sets.</summary>
    private IHistoryManager CreateManager()
    {
      // The same host object is handed to both settings-location arguments, so they agree on the
      // product.
      var host = new HostInfo("dotCover", "dotCoverTests", 3, true);
      var lifetime = myLifetime.Lifetime;
      // The arguments are matched positionally. Activator.CreateInstance throws
      // MissingMethodException if no public constructor takes them.
      var type = typeof(IHistoryManager).Assembly.GetType("JetBrains.dotCover.StandaloneRunner.History.Impl.HistoryManager");
      var manager = (IHistoryManager) Activator.CreateInstance(type, lifetime, new HostManager(), new FileSystemTracker(lifetime),
        new ShellThreading(), host, new ProductSettingsLocation(host), new AnyProductSettingsLocation(host));
      // Storage is set after construction, so every instance made here reads and writes the same
      // History.xml.
      manager.Storage = Storage;
      return manager;
    }

    private FileSystemPath Storage => myFolder.Combine("History.xml");

    /// <summary>
    /// Every run samples on the local host, so only the program and its arguments vary between
    /// configurations. The arguments may be null.
    /// </summary>
    private static ProfileConfiguration Run(string program, string arguments) => new ProfileConfiguration
    {
      Argument = new StandaloneArgument {FileName = program, Arguments = arguments},
      HostParameters = new LocalHostParameters(),
      Info = new PerformanceInfo {MeasureType = MeasureType.Sampling}
    };

    /// <summary>Generates until the manager has as many histories and recents, waking on its changes.</summary>
    private void WaitFor(IHistoryManager manager, int histories, int recents, out IHistoryNode[] historyNodes, out IRecentNode[] recentNodes)
    {
      // The AutoResetEvent resets after each wake, so every wait needs a fresh change signal.
      var changed = new AutoResetEvent(false);
      manager.Changed.Advise(myLifetime.Lifetime, () => changed.Set());
      var deadline = DateTime.Now.AddSeconds(20);
      // The loop regenerates until both counts match or 20 seconds pass. Because &&
      // short-circuits, WaitOne runs only while the counts differ and time remains. The
      // non-short-circuit "| true" keeps the loop going even when the 500 ms wait times out. At
      // the deadline the last nodes are returned and the assertions report the mismatch.
      do
        manager.Generate(32, 16, out historyNodes, out recentNodes);
      while ((historyNodes.Length != histories || recentNodes.Length != recents) && DateTime.Now < deadline && changed.WaitOne(500) | true);
    }

    [Test]
    public void RecordedRunAndItsResultReachAnotherInstanceThroughTheStorage()
    {
      var first = CreateManager();
      var second = CreateManager();
      var run = Run("/apps/Shop.exe", "--fast");
      var snapshot = myFolder.Combine("Shop.dcvr");
      // The 5-byte index plus the 10-byte ".data" file beside it give the recent's size of 15.
      snapshot.WriteAllText("index");
      snapshot.AddSuffix(".data").WriteAllBytes(new byte[10]);

      // The first argument is the entry being replaced and the second its new value. Here (null,
      // run) adds an entry; later (slow, null) removes one.
      first.UpdateConfiguartion(null, run, UpdateConfigurationFlags.UpdateLaunchTime);
      // The configuration flag ties the snapshot to the run, so it appears among that history's
      // recents.
      first.UpdateSnapshot(null, snapshot, UpdateSnapshotFlags.UpdateLastOpenTime | UpdateSnapshotFlags.UpdateConfiguration, run);

      // The second instance made no calls of its own; it can only learn of the run by reading the
      // storage that the first wrote.
      WaitFor(second, 1, 1, out var histories, out var recents);
      Assert.That(histories, Has.Length.EqualTo(1));
      Assert.That(histories[0].Title.Name, Is.EqualTo("Standalone application"));
      Assert.That(histories[0].Title.Value, Is.EqualTo("/apps/Shop.exe"));
      Assert.That(histories[0].Choice.Configuration, Is.EqualTo(run));
      Assert.That(histories[0].Argument.Properties.Select(p => p.Name + "=" + string.Join(",", p.Values)), Does.Contain("Arguments=--fast"));
      Assert.That(histories[0].Choice.Recents.Select(r => r.Name), Is.EqualTo(new[] {"Shop.dcvr"}));

      Assert.That(recents, Has.Length.EqualTo(1));
      // The recent's path is the folder holding the snapshot, not the snapshot file.
      Assert.That(recents[0].Path, Is.EqualTo(myFolder.FullPath));
      Assert.That(recents[0].Exists, Is.True);
      Assert.That(recents[0].Size, Is.EqualTo(15), "the index and the files of the result beside it");
      Assert.That(recents[0].Choice.SnapShot, Is.EqualTo(snapshot));
      Assert.That(recents[0].Choice.Configuration, Is.EqualTo(run));
    }

    [Test]
    public void RunsOfOneProgramShareANodeThatListsTheirDifferences()
    {
      var manager = CreateManager();
      var fast = Run("/apps/Shop.exe", "--fast");
      var slow = Run("/apps/Shop.exe", "--slow");
      manager.UpdateConfiguartion(null, fast, UpdateConfigurationFlags.UpdateLaunchTime);
      manager.UpdateConfiguartion(null, slow, UpdateConfigurationFlags.UpdateLaunchTime);
      manager.UpdateConfiguartion(null, Run("/apps/Admin.exe", null), UpdateConfigurationFlags.UpdateLaunchTime);
      // Saved again without UpdateLaunchTime, the clone matches the existing fast entry and adds
      // no third run.
      manager.UpdateConfiguartion(null, fast.Clone(), UpdateConfigurationFlags.None);

      manager.Generate(32, 16, out var histories, out _);
      // Admin was launched after both Shop runs. The shared /apps folder is shortened in both
      // titles, while the tooltip keeps the full path.
      Assert.That(histories.Select(h => h.Title.Value), Is.EqualTo(new[] {"…/Admin.exe", "…/Shop.exe"}), "newest launch first, shared folders shortened");
      var shop = histories[1];
      Assert.That(shop.Title.TooltipValue, Is.EqualTo("/apps/Shop.exe"));
      // With two runs of one program the node has no single choice; each run is reached through
      // Differences. The shared Argument lists only properties the runs agree on, such as the file
      // name.
      Assert.That(shop.Choice, Is.Null);
      Assert.That(shop.Argument.Properties.Select(p => p.Name), Does.Contain("File name").And.No.Contain("Arguments"));
      Assert.That(shop.Differences.Select(d => d.Choice.Configuration), Is.EqualTo(new[] {slow, fast}), "a run saved again keeps its launch time");
      Assert.That(shop.Differences.Select(d => string.Join(";", d.Argument.Properties.Select(p => p.Name + "=" + string.Join(",", p.Values)))),
        Is.EqualTo(new[] {"Arguments=--slow", "Arguments=--fast"}));

      // Removing slow leaves one run, so the node falls back to a single choice with no
      // differences.
      manager.UpdateConfiguartion(slow, null, UpdateConfigurationFlags.None);
      manager.Generate(32, 16, out histories, out _);
      Assert.That(histories[1].Differences, Is.Empty);
      Assert.That(histories[1].Choice.Configuration, Is.EqualTo(fast));
    }

    [Test]
    public void TitlesOfProgramsThatShareNoFolderStayWhole()
    {
      var manager = CreateManager();
      manager.UpdateConfiguartion(null, Run("/opt/calc/Calc.exe", null), UpdateConfigurationFlags.UpdateLaunchTime);
      manager.UpdateConfiguartion(null, Run("/srv/web/Web.exe", null), UpdateConfigurationFlags.UpdateLaunchTime);

      manager.Generate(32, 16, out var histories, out _);
      // No leading folder is shared, so no title is shortened; the later launch still comes first.
      Assert.That(histories.Select(h => h.Title.Value), Is.EqualTo(new[] {"/srv/web/Web.exe", "/opt/calc/Calc.exe"}));
    }

    [Test]
    public void DamagedStorageReadsAsEmptyAndIsRewrittenOnTheNextChange()
    {
      // The text is cut off inside an attribute, so it cannot be parsed as XML.
      Storage.WriteAllText("<History><HistoryList><HistoryItem LastLaunchTicks=");
      var manager = CreateManager();
      manager.Generate(32, 16, out var histories, out _);
      Assert.That(histories, Is.Empty);

      var changed = new ManualResetEventSlim();
      manager.Changed.Advise(myLifetime.Lifetime, () => changed.Set());
      // The test relies on Changed being raised only after the new file has been written over the
      // damaged one.
      manager.UpdateConfiguartion(null, Run("/apps/Shop.exe", null), UpdateConfigurationFlags.UpdateLaunchTime);
      Assert.That(changed.Wait(TimeSpan.FromSeconds(20)), Is.True);

      var document = new XmlDocument();
      document.Load(Storage.FullPath);
      // The XPath checks the rewritten layout: exactly one history item whose configuration
      // argument has the Shop file name.
      Assert.That(document.SelectNodes("/History/HistoryList/HistoryItem/Configuration/Argument[@FileName='/apps/Shop.exe']").Count, Is.EqualTo(1));
    }

    [Test]
    public void MenuOffersTheTargetsOfTheModesAsked()
    {
      var manager = CreateManager();
      // Asking only for Profile gives two numbered targets. Asking only for Attach gives the one
      // whose argument factory makes an AttachArgument.
      manager.GenerateMenu(FileSystemDefinition.GetTempPath(), new[] {ProfileMode.Profile}, out var profiles);
      Assert.That(profiles.Select(p => p.Id + " " + p.Name), Is.EqualTo(new[] {"1 Standalone Application", "2 Any .NET Process"}));
      Assert.That(profiles[1].Description, Is.EqualTo("Profile any .NET process that you start"));

      manager.GenerateMenu(FileSystemDefinition.GetTempPath(), new[] {ProfileMode.Attach}, out profiles);
      Assert.That(profiles.Select(p => p.Group.ArgumentFactory.RelatedType), Is.EqualTo(new[] {typeof(AttachArgument)}));
    }
  }
}
