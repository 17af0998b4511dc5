/*
 * Tests a solution component that imports settings from older storage formats when a solution
 * loads. Each test gets a fresh shell with its own settings store. LoadSolution composes a
 * solution container chained to that shell, registers the given tools, and then waits on a task
 * queued behind the import. Tests count how often each tool is asked and read the application-wide
 * WasImported flag. The last test checks how the exception's message is built.
 */
using System;
using System.Threading;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.TeamCity.Common.ErrorHandling;
using JetBrains.TeamCity.Product.Def;
using JetBrains.Util;
using JetBrains.Util.Threading.Tasks;
using NUnit.Framework;

namespace JetBrains.TeamCity.Common.Config.Tests
{
  [TestFixture]
  public class ConfigImportToolTests
  {
    /// <summary>
    /// An empty implementation, registered so that solution components needing an ISolution can be
    /// composed.
    /// </summary>
    private sealed class Solution : ISolution
    {
    }

    /// <summary>An older storage format: says whether it wrote something, and counts its calls.</summary>
    private sealed class OldStorage : OldConfigImportTool
    {
      /// <summary>
      /// The value that every TryImport returns, whatever store it is given.
      /// </summary>
      private readonly bool myImports;

      public OldStorage(bool imports)
      {
        myImports = imports;
      }

      /// <summary>
      /// Counts TryImport calls; tests compare it after each load.
      /// </summary>
      public int Calls;

      public bool TryImport(IContextBoundSettingsStore newSettings)
      {
        Calls++;
        return myImports;
      }
    }

    /// <summary>
    /// One lifetime for the whole fixture; the containers made with it live until OneTimeTearDown
    /// terminates it.
    /// </summary>
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private ComponentCatalog myCatalog;
    private ComponentContainer myShell;
    private SettingsStore mySettings;

    [OneTimeSetUp]
    public void MakeCatalog() =>
      myCatalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ITeamCityAddinZone));

    /// <summary>The IDE's shell, to which the host hands the settings; it makes the components that the solution's take.</summary>
    [SetUp]
    public void SetUp() => myShell = new ComponentContainer(myLifetime.Lifetime, myCatalog).Register(mySettings = new SettingsStore());

    [OneTimeTearDown]
    public void TearDown() => myLifetime.Terminate();

    /// <summary>Loads the solution as the IDE does: its container makes the solution's components (the older formats'
    /// tools, from the add-in's other assemblies, are put in), and the component's queued import runs before the task
    /// queued after it.</summary>
    private void LoadSolution(Lifetime lifetime, params OldConfigImportTool[] tools)
    {
      // Chaining to the shell lets solution components resolve shell components, the settings
      // store among them.
      var solution = new ComponentContainer(lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(myCatalog))
        .Register(new Solution()).ChainTo(myShell);
      foreach (var tool in tools)
        solution.Register(tool);
      solution.Compose();
      var done = new ManualResetEventSlim();
      // This task is queued after Compose queued the import, so waiting for it means the import
      // has run; the assertion fails after 10 seconds.
      myShell.GetComponent<IThreading>().Tasks.Queue(Lifetime.Eternal, done.Set, TaskPriority.Highest);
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

      // All three tools are asked once, even the one after the tool that imported.
      Assert.That(new[] {empty.Calls, filled.Calls, later.Calls}, Is.EqualTo(new[] {1, 1, 1}));
      Assert.That(WasImported, Is.True);

      LoadSolution(myLifetime.Lifetime, filled);
      // Once the flag is set, a later load asks no tool.
      Assert.That(filled.Calls, Is.EqualTo(1));
    }

    [Test]
    public void RetriesOnNextLoadWhenNothingWasImportedOrTheSolutionClosedFirst()
    {
      var empty = new OldStorage(false);
      LoadSolution(myLifetime.Lifetime, empty);
      LoadSolution(myLifetime.Lifetime, empty);
      // Nothing was imported, so the flag stays unset and the second load asks again: 1 + 1 = 2
      // calls.
      Assert.That(empty.Calls, Is.EqualTo(2));

      var closed = new LifetimeDefinition();
      closed.Terminate();
      var filled = new OldStorage(true);
      // The lifetime ends before loading, so the import never calls a tool and the flag stays
      // false.
      LoadSolution(closed.Lifetime, filled);
      Assert.That(filled.Calls, Is.EqualTo(0));
      Assert.That(WasImported, Is.False);
    }

    [Test]
    public void ExceptionMessageFoldsInItsCause()
    {
      var exception = new TeamCityException("Cannot read {0}", "settings.xml");
      // The arguments are substituted into the format, and a newline ends the message when there
      // is no cause.
      Assert.That(exception.Message, Is.EqualTo("Cannot read settings.xml" + Environment.NewLine));

      var caused = new TeamCityException("Import failed", new InvalidOperationException("locked"));
      // The cause's message follows a newline and " Caused by: ".
      Assert.That(caused.Message, Is.EqualTo("Import failed" + Environment.NewLine + " Caused by: locked"));
    }
  }
}
