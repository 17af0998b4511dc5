using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.TeamCity.Common.ErrorHandling;
using JetBrains.Util.Threading;
using JetBrains.Util.Threading.Tasks;
using NUnit.Framework;

namespace JetBrains.TeamCity.Common.Config.Tests
{
  [TestFixture]
  public class ConfigImportToolTests
  {
    private sealed class Solution : ISolution
    {
    }

    /// <summary>An older storage format: says whether it wrote something, and counts its calls.</summary>
    private sealed class OldStorage : OldConfigImportTool
    {
      private readonly bool myImports;

      public OldStorage(bool imports)
      {
        myImports = imports;
      }

      public int Calls;

      public bool TryImport(IContextBoundSettingsStore newSettings)
      {
        Calls++;
        return myImports;
      }
    }

    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private readonly ShellThreading myThreading = new ShellThreading();
    private SettingsStore mySettings;

    [SetUp]
    public void SetUp() => mySettings = new SettingsStore();

    [OneTimeTearDown]
    public void TearDown() => myLifetime.Terminate();

    /// <summary>Loads the solution as the solution's container does: the component is made with the solution's
    /// services, and its queued import runs before the task queued after it.</summary>
    private void LoadSolution(Lifetime lifetime, params OldConfigImportTool[] tools)
    {
      new ConfigImportTool(new SynchronizedLifetime(lifetime), myThreading, new Solution(), mySettings, new List<OldConfigImportTool>(tools));
      var done = new ManualResetEventSlim();
      myThreading.Tasks.Queue(Lifetime.Eternal, done.Set, TaskPriority.Highest);
      Assert.That(done.Wait(TimeSpan.FromSeconds(10)), Is.True);
    }

    private bool WasImported => mySettings.BindToContextTransient(ContextRange.ApplicationWide).GetValue((TeamCityVsAddinHierarchySettings key) => key.WasImported);

    [Test]
    public void ImportsOnceAfterSomeToolImported()
    {
      var empty = new OldStorage(false);
      var filled = new OldStorage(true);
      var later = new OldStorage(false);
      LoadSolution(myLifetime.Lifetime, empty, filled, later);

      Assert.That(new[] {empty.Calls, filled.Calls, later.Calls}, Is.EqualTo(new[] {1, 1, 1}));
      Assert.That(WasImported, Is.True);

      LoadSolution(myLifetime.Lifetime, filled);
      Assert.That(filled.Calls, Is.EqualTo(1));
    }

    [Test]
    public void RetriesOnNextLoadWhenNothingWasImportedOrTheSolutionClosedFirst()
    {
      var empty = new OldStorage(false);
      LoadSolution(myLifetime.Lifetime, empty);
      LoadSolution(myLifetime.Lifetime, empty);
      Assert.That(empty.Calls, Is.EqualTo(2));

      var closed = new LifetimeDefinition();
      closed.Terminate();
      var filled = new OldStorage(true);
      LoadSolution(closed.Lifetime, filled);
      Assert.That(filled.Calls, Is.EqualTo(0));
      Assert.That(WasImported, Is.False);
    }

    [Test]
    public void ExceptionMessageFoldsInItsCause()
    {
      var exception = new TeamCityException("Cannot read {0}", "settings.xml");
      Assert.That(exception.Message, Is.EqualTo("Cannot read settings.xml" + Environment.NewLine));

      var caused = new TeamCityException("Import failed", new InvalidOperationException("locked"));
      Assert.That(caused.Message, Is.EqualTo("Import failed" + Environment.NewLine + " Caused by: locked"));
    }
  }
}
