/*
 * Tests that the environment started by the test assembly's one-time setup holds the test shell's
 * components. These are the test code compiler and caches that are removed on close, plus the test
 * file system tracker and the async allowance in the environment container. Startup also moves
 * into a restricted working folder and leaves no logged exceptions pending.
 */
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.PersistentMap;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.Components;
using JetBrains.TestFramework.Compiler;
using JetBrains.TestFramework.Components.Mode;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  /// <summary>The test environment of this assembly's tests: the test shell's zone.</summary>
  public interface ITestShellEnvZone : ITestsEnvZone
  {
  }

  /// <summary>The test environment, started as the test assembly's one-time setup starts it.</summary>
  [TestFixture]
  public class TestEnvironmentTests : TestEnvironmentAssembly<ITestShellEnvZone>
  {
    [Test]
    public void TheEnvironmentStartsTheTestShellsComponents()
    {
      // Waits until the shell has started before its components are asked for.
      var shell = WaitForStartedTestShell();

      Assert.That(shell.GetComponent<TestCodeCompiler>(), Is.Not.Null);
      var caches = shell.GetComponent<ShellCaches>();
      Assert.That(caches, Is.InstanceOf<TestShellCaches>());
      Assert.That(caches.Db.RemoveOnClose, Is.True, "the test shell's caches are not kept");
      // The tracker and allowance are looked up in the environment container rather than the
      // shell.
      var environment = RunningEnvironment.Value.Container;
      Assert.That(environment.GetComponent<FileSystemTrackerTestImpl>(), Is.Not.Null);
      Assert.That(environment.GetComponent<AsyncBehaviorAllowed>(), Is.Not.Null);
      // Tests run with the current directory set to a folder named WorkingDir.Restricted.
      Assert.That(Path.GetFileName(Directory.GetCurrentDirectory()), Is.EqualTo("WorkingDir.Restricted"));
      // Startup must leave no logged exceptions waiting to be reported.
      Assert.That(IsPendingLoggedExceptions(), Is.False);
    }
  }
}
