using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Framework;
using NUnit.Framework;

namespace JetBrains.Platform.SDK.MsBuild.Tests
{
  [TestFixture]
  public class InstalledProductsDiscoveryTaskTests
  {
    /// <summary>The build engine that MSBuild hands a task, keeping the warnings it logs.</summary>
    private sealed class BuildLog : IBuildEngine
    {
      /// <summary>
      /// Only the warnings, so that a test can assert that none or exactly one was logged.
      /// </summary>
      public readonly List<string> Warnings = new List<string>();
      /// <summary>
      /// Every logged event in order, prefixed with "error", "warning" or the message's importance.
      /// </summary>
      public readonly List<string> Entries = new List<string>();

      public void LogErrorEvent(BuildErrorEventArgs e) => Entries.Add("error " + e.Message);
      public void LogWarningEvent(BuildWarningEventArgs e)
      {
        Warnings.Add(e.Message);
        Entries.Add("warning " + e.Message);
      }
      public void LogMessageEvent(BuildMessageEventArgs e) => Entries.Add(e.Importance + " " + e.Message);
      public void LogCustomEvent(CustomBuildEventArgs e) { }
      public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) => false;
      public bool ContinueOnError => false;
      public int LineNumberOfTaskNode => 0;
      public int ColumnNumberOfTaskNode => 0;
      public string ProjectFileOfTaskNode => "test.proj";
    }

    [Test]
    public void FindsTheInstallFoldersOfTheProductElseWarnsWithThoseInstalled()
    {
      // A fresh guid keeps the product name from matching a real installation or a folder left
      // behind by an earlier run.
      var product = "TestProduct" + Guid.NewGuid().ToString("N");
      var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JetBrains", "Installations", product);
      Directory.CreateDirectory(folder);
      try
      {
        var log = new BuildLog();
        var task = new InstalledProductsDiscoveryTask {BuildEngine = log, HostFullIdentifier = product};
        // The task finds the product by its folder name and returns that folder as its only item.
        Assert.That(task.Execute(), Is.True);
        Assert.That(task.Directories.Select(item => item.ItemSpec), Is.EqualTo(new[] {folder}));
        Assert.That(log.Warnings, Is.Empty);

        // A product that is not installed is no error: the build goes on with no folders.
        task = new InstalledProductsDiscoveryTask {BuildEngine = log, HostFullIdentifier = "Missing" + product};
        Assert.That(task.Execute(), Is.True);
        Assert.That(task.Directories, Is.Empty);
        // The same log is reused, so Single also proves that the first run logged no warning. The
        // message must list the installed products, including the folder created above.
        Assert.That(log.Warnings.Single(), Does.StartWith($"No installed product Missing{product}. Available installed products: ").And.Contains(product));
      }
      finally
      {
        // A non-recursive delete is enough, since nothing was written into the folder.
        Directory.Delete(folder);
      }
    }

    /// <summary>The records that the log manager hands the task while it runs.</summary>
    [Test]
    public void PlatformLogRecordsGoToTheBuildLogBySeverity()
    {
      var log = new BuildLog();
      ILogEventListener task = new InstalledProductsDiscoveryTask {BuildEngine = log};
      foreach (var level in new[] {LoggingLevel.FATAL, LoggingLevel.WARN, LoggingLevel.INFO, LoggingLevel.VERBOSE, LoggingLevel.TRACE, LoggingLevel.OFF})
        task.OnLogEvent(new LogEvent(level, "Discovery", level.ToString(), null));
      // OFF produces no entry. FATAL becomes an error and WARN a warning, while INFO, VERBOSE and
      // TRACE become messages of high, normal and low importance.
      Assert.That(log.Entries, Is.EqualTo(new[] {"error FATAL", "warning WARN", "High INFO", "Normal VERBOSE", "Low TRACE"}));
    }
  }
}
