/*
 * Serves package restores from test data: the package file for an identity is found through
 * TestDataInNugets for the owning test, then expanded locally into the destination folder, and the
 * call blocks until that finishes.
 */
using System;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Build.Helpers.Nuget;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Utils;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Storage.Packages;

namespace JetBrains.TestFramework.Compiler
{
  /// <summary>
  /// Provides path to a package from the Testcase test data package
  /// (See <see cref="TestDataInNugets"/>)
  /// </summary>
  public class TestPackageGetter : IPackageGetter
  {
    /// <summary>
    /// Test whose data packages are searched.
    /// </summary>
    private readonly BaseTestNoShell myBaseTest;
    /// <summary>
    /// Task host that runs the asynchronous restore.
    /// </summary>
    private readonly ITaskHost myTasker;

    public TestPackageGetter(BaseTestNoShell baseTest, ITaskHost tasker)
    {
      myBaseTest = baseTest;
      myTasker = tasker;
    }

    public FileSystemPath RestorePackageTo(JetPackageIdentity packageId, FileSystemPath destinationFolder)
    {
      var testDataPackage = TestDataInNugets.GetDataPackage(myBaseTest, packageId); 
      var testDataPackageFile = testDataPackage.PackageFile;
      var task = NugetHelpersBuild.LocalRestorePackagesWithProgressAsync(Lifetime.Eternal, testDataPackageFile, destinationFolder, LocalRestoreNugetPackagesSession.BacklogBehavior.ThrowIfNotEmptyAtStart, "Test Package Getter", myTasker, OnError.Throw);
      // Blocks with no practical time limit; with OnError.Throw and a backlog required to be empty
      // at start, restore problems are raised rather than skipped.
      JetDispatcher.RunOrSleep(task, TimeSpan.MaxValue);
      return task.Result.ExpandedDirectory;
    }
  }
}
