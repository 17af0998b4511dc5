/*
 * Tests two components of the symbols test shell: a download service that serves registered URLs
 * from local files, and the loggers of the settings engine and of PDB failures. Each test runs
 * inside Lifetime.Using, so the temporary folder and the added logger are released when the lambda
 * returns. Records collects the log events the log manager hands it, and the assertions search
 * that list after the logging calls have returned.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Components;
using JetBrains.Application.Progress;
using JetBrains.Lifetimes;
using JetBrains.Symbols;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.Symbols.Downloader;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.TestFramework.Symbols.Tests
{
  /// <summary>The test shell of the symbols' tests.</summary>
  public interface ISymbolsTestsEnvZone : ITestsEnvZone, SymbolsImplZone
  {
  }

  /// <summary>The symbols subsystem as the test shell makes it: downloads served from local files, the logs of tests.</summary>
  [TestFixture]
  public class SymbolsTestComponentsTests : TestEnvironmentAssembly<ISymbolsTestsEnvZone>
  {
    /// <summary>
    /// Keeps the events in the order they arrive; the tests read Events only after their logging
    /// calls are done.
    /// </summary>
    private sealed class Records : ILogEventListener
    {
      public readonly List<LogEvent> Events = new List<LogEvent>();

      public void OnLogEvent(LogEvent logEvent) => Events.Add(logEvent);
    }

    [Test]
    public void ADownloadIsServedOnceFromTheRecordedFile()
    {
      Lifetime.Using(lifetime =>
      {
        var folder = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "symbols");
        var service = WaitForStartedTestShell().GetComponent<DownloadServiceMock>();
        var pdb = new Uri("http://symbols.test/app.pdb/1/app.pdb");
        var served = folder / "served.pdb";
        served.WriteAllText("pdb");

        // Registering the URL with a successful status and the served file makes the next download
        // copy that file's text, "pdb", to the target path.
        service.AddMockedUrl(pdb, new DownloadStatus(true), served);
        Assert.That(service.DownloadFile(pdb, folder / "app.pdb", "Download", NullProgressIndicator.Create()).Succeded);
        Assert.That(System.IO.File.ReadAllText((folder / "app.pdb").FullPath), Is.EqualTo("pdb"));

        // A second download of the same URL fails with "not recorded url", so one registration
        // serves one download; registering again below makes the URL answer once more.
        Assert.That(() => service.DownloadFile(pdb, folder / "again.pdb", "Download", NullProgressIndicator.Create()),
          Throws.InstanceOf<AssertionException>().With.Message.Contains("not recorded url: " + pdb));

        // A failed status leaves no file at the target, and the registered source file does not
        // exist either.
        service.AddMockedUrl(pdb, new DownloadStatus(false, "gone"), folder / "missing.pdb");
        Assert.That(service.DownloadFile(pdb, folder / "failed.pdb", "Download", NullProgressIndicator.Create()).Succeded, Is.False);
        Assert.That((folder / "failed.pdb").ExistsFile, Is.False);
      });
    }

    [Test]
    public void TheSettingsEngineLogsToTheLoggerItIsGivenAndSymbolFailuresAreErrors()
    {
      Lifetime.Using(lifetime =>
      {
        var records = new Records();
        // The logger is added at INFO before the shell is fetched, so both the WARN and the ERROR
        // events below reach Records.
        LogManager.Instance.AddOmnipresentLogger(lifetime, records, LoggingLevel.INFO);

        var shell = WaitForStartedTestShell();
        shell.GetComponent<TestImplSettingsLogging>().Logger.Log(LoggingLevel.WARN, "setting broken");
        // The message is formatted to "app.pdb not found" and expected at ERROR level, so a symbol
        // failure is logged as an error, not a warning.
        shell.GetComponent<FakePdbSpecificLogger>().LogFailure("{0} not found", "app.pdb");

        // Events of the settings logger carry the full name of its type as their category.
        Assert.That(records.Events, Has.Some.Matches<LogEvent>(e => e.Category == typeof(TestImplSettingsLogging).FullName && e.Level == LoggingLevel.WARN && e.Message == "setting broken"));
        Assert.That(records.Events, Has.Some.Matches<LogEvent>(e => e.Level == LoggingLevel.ERROR && e.Message.Contains("app.pdb not found")));
      });
    }
  }
}
