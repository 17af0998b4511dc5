using System;
using System.Collections.Generic;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Symbols;
using JetBrains.Symbols.Downloader;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.TestFramework.Symbols.Tests
{
  /// <summary>The symbols subsystem as the test shell makes it: downloads served from local files, the logs of tests.</summary>
  [TestFixture]
  public class SymbolsTestComponentsTests
  {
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
        var settingsLocation = new ProductSettingsLocation(new HostInfo("SymbolsTest" + Guid.NewGuid().ToString("N"), "Hive", 1, false));
        var pdbLogger = new FakePdbSpecificLogger();
        var service = new DownloadServiceMock(new TestDownloaderCookiesStorage(settingsLocation), pdbLogger,
          new WebProxySettingsReader(), new ShellThreading(), new EulaDialog());
        var pdb = new Uri("http://symbols.test/app.pdb/1/app.pdb");
        var served = folder / "served.pdb";
        served.WriteAllText("pdb");

        service.AddMockedUrl(pdb, new DownloadStatus(true), served);
        Assert.That(service.DownloadFile(pdb, folder / "app.pdb", "Download", NullProgressIndicator.Create()).Succeded);
        Assert.That(System.IO.File.ReadAllText((folder / "app.pdb").FullPath), Is.EqualTo("pdb"));

        Assert.That(() => service.DownloadFile(pdb, folder / "again.pdb", "Download", NullProgressIndicator.Create()),
          Throws.InstanceOf<AssertionException>().With.Message.Contains("not recorded url: " + pdb));

        service.AddMockedUrl(pdb, new DownloadStatus(false, "gone"), folder / "missing.pdb");
        Assert.That(service.DownloadFile(pdb, folder / "failed.pdb", "Download", NullProgressIndicator.Create()).Succeded, Is.False);
        Assert.That((folder / "failed.pdb").ExistsFile, Is.False);
      });
    }

    [Test]
    public void TheSettingsEngineLogsToTheShellLoggerAndSymbolFailuresAreErrors()
    {
      Lifetime.Using(lifetime =>
      {
        var records = new Records();
        LogManager.Instance.AddOmnipresentLogger(lifetime, records, LoggingLevel.INFO);
        var shellLogger = Logger.GetLogger("Shell");

        new TestImplSettingsLogging(lifetime, shellLogger, new ShellThreading(), new ProductConfigurations()).Logger.Log(LoggingLevel.WARN, "setting broken");
        new FakePdbSpecificLogger().LogFailure("{0} not found", "app.pdb");

        Assert.That(records.Events, Has.Some.Matches<LogEvent>(e => e.Category == "Shell" && e.Level == LoggingLevel.WARN && e.Message == "setting broken"));
        Assert.That(records.Events, Has.Some.Matches<LogEvent>(e => e.Level == LoggingLevel.ERROR && e.Message.Contains("app.pdb not found")));
      });
    }
  }
}
