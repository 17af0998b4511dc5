/*
 * Base for project-model tests. Between SetUp and TearDown it listens to the shell's
 * ChangeManager. It appends a text dump of each project-model change on the current solution to a
 * buffer that tests read or clear. DoTestSolution installs test data packages derived from
 * ITestPlatformProvider attributes and opens or creates a solution under a write lock. It then
 * schedules the solution's closing on a lifetime, invalidates cached assemblies, and runs the test
 * callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.impl;
using JetBrains.ProjectModel.model2.Assemblies.Impl;
using JetBrains.ProjectModel.ProjectImplementation;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using NuGet.Packaging.Core;
using NUnit.Framework;

namespace JetBrains.TestFramework.Projects
{
  [TestNetFramework35]
  [Category("Project Model")]
  public abstract class ProjectModelTestBase : BaseTest
  {
    private readonly StringBuilder myEventsDump = new StringBuilder();

    protected TestSolutionManager SolutionManager =>
      ShellInstance.GetComponent<TestSolutionManager>();

    protected StringBuilder GetCurrentEventDump()
    {
      return myEventsDump;
    }

    protected void ClearEventDump()
    {
      // Setting Length to zero empties the buffer in place, so the builder returned by
      // GetCurrentEventDump stays the same object.
      myEventsDump.Length = 0;
    }

    [SetUp]
    public override void SetUp()
    {
      base.SetUp();
      ShellInstance.GetComponent<ChangeManager>().Changed += SomethingChanged;
      // Cleared after subscribing so each test starts with an empty dump.
      myEventsDump.Length = 0;
    }

    [TearDown]
    public override void TearDown()
    {
      // Unsubscribe before the base teardown so this handler does not keep appending to the buffer
      // after the test.
      ShellInstance.GetComponent<ChangeManager>().Changed -= SomethingChanged;
      base.TearDown();
    }

    private void SomethingChanged(object sender, ChangeEventArgs changeEventArgs)
    {
      var solution = SolutionManager.CurrentSolution;
      var change = changeEventArgs.ChangeMap.GetChange<ProjectModelChange>(solution);
      // Changes that carry no ProjectModelChange for the current solution are ignored.
      if (change == null)
        return;

      // The writer appends into myEventsDump, and each change dump is followed by an extra line
      // break as a separator.
      using var writer = new StringWriter(myEventsDump);
      change.Dump(writer);
      writer.WriteLine();
    }

    protected virtual IEnumerable<TargetFrameworkId> GetTargetFrameworkIds()
    {
      return GetAttributes<ITestPlatformProvider>(true)
        .SelectNotNull(e => e.GetTargetFrameworkId());
    }

    protected virtual IEnumerable<PackageDependency> GetTestDataPackages()
    {
      return GetTargetFrameworkIds().SelectMany(e =>
        TestPlatformAttribute.GetCompatiblePackages(e));
    }

    protected void DoTestSolution(Func<Lifetime, SolutionLocation> getSolutionPath,
      Action<Lifetime, SolutionElement> test)
    {
      RunGuarded(delegate
      {
        this.InitDataPackages(GetTestDataPackages(), targetFrameworkId: null);
        Lifetime.Using(lifetime =>
        {
          SolutionElement testSolution;
          using (Locks.UsingWriteLock())
          {
            var solutionLocation = getSolutionPath(lifetime);
            var solutionPath = solutionLocation.SolutionFilePath;
            // An absolute path to an existing file opens that solution; a relative path or a
            // missing file creates a new one at the location.
            testSolution = solutionPath.IsAbsolute && solutionPath.ExistsFile
              ? SolutionManager.OpenExistingSolution(solutionPath)
              : SolutionManager.CreateSolution(solutionLocation);
          }
          // Closing is registered on the lifetime, so the solution is closed when Lifetime.Using
          // ends that lifetime after the callback.
          lifetime.AddAction(() => SolutionManager.CloseSolution(testSolution));

          CleanupAssemblies(testSolution);

          test(lifetime, testSolution);
        });
      });
    }

    public static void CleanupAssemblies(ISolution testSolution)
    {
      if (testSolution != null && testSolution.IsValid())
      {
        var assemblyManager = testSolution.GetComponent<ResolveContextManager>();

        // The cast yields null when the scope is not a UniversalReferencesScope; in that case only
        // the forced AssemblyGC runs.
        var scope = assemblyManager.GetTargetFrameworkScope(UniversalModuleReferenceContext.Instance) as
          UniversalReferencesScope;

        using (testSolution.Locks.UsingWriteLock())
        {
          scope?.Invalidate();
          testSolution.GetComponent<AssemblyGC>().ForceGC();
        }
      }
    }
  }
}
