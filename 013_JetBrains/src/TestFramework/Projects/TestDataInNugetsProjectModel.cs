#nullable enable
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.platforms;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using NuGet.Packaging.Core;

namespace JetBrains.TestFramework.Projects
{
  /// <summary>
  /// Extension methods for <see cref="BaseTestNoShell"/> to support project model API.
  /// </summary>
  public static class TestDataInNugetsProjectModel
  {
    /// <summary>
    /// Fetches test data from nuget.org and initializes counterpart <see cref="IFrameworkLocationHelper"/> component.
    /// </summary>
    /// <param name="test">Test that need nuget.org platforms</param>
    /// <param name="targetFrameworkId">Target framework</param>
    /// <returns>Counterpart <see cref="IFrameworkLocationHelper"/> component</returns>
    public static IFrameworkLocationHelper InitDataPackages([NotNull] this BaseTest test,
      [NotNull] TargetFrameworkId targetFrameworkId)
    {
      // Packages compatible with the framework are installed without a solution target framework.
      return InitDataPackages(test, TestPlatformAttribute.GetCompatiblePackages(targetFrameworkId));
    }

    public static void InitDataPackagesVoid([NotNull] this BaseTest test,
      [NotNull] TargetFrameworkId targetFrameworkId)
    {
      InitDataPackages(test, targetFrameworkId);
    }

    /// <summary>
    /// Fetches test data from nuget.org and initializes counterpart <see cref="IFrameworkLocationHelper"/> component.
    /// </summary>
    /// <param name="test">Test that need nuget.org platforms</param>
    /// <param name="packages">Packages to install</param>
    /// <param name="targetFrameworkId">Solution target framework</param>
    /// <returns>Counterpart <see cref="IFrameworkLocationHelper"/> component</returns>
    public static IFrameworkLocationHelper InitDataPackages([NotNull] this BaseTest test,
      [NotNull] IEnumerable<PackageDependency> packages, TargetFrameworkId? targetFrameworkId = null)
    {
      var frameworkLocationService = test.ShellInstance.GetComponent<FrameworkLocationService>();

      // With a null target framework the framework name is null too.
      var packageManager = test.ShellInstance.GetComponent<NugetPackagesCache>().InitDataPackages(test, packages,
        targetFrameworkId?.GetFrameworkName());

      var frameworkLocationHelper = frameworkLocationService.Current.Value;

      // The current helper is replaced unless it is a test-data helper bound to this same package
      // manager; repeated calls with the same packages keep the existing helper.
      if (frameworkLocationHelper is not TestDataFrameworkLocationHelper helper ||
          helper.PackageManager != packageManager)
      {
        helper = new TestDataFrameworkLocationHelper(packageManager);
        frameworkLocationService.SetHelper(helper);
        return helper;
      }

      return frameworkLocationHelper;
    }

    public static FileSystemPath GetTestDataPath([NotNull] this BaseTestNoShell test)
    {
      // Uses the test data package path when one is found, otherwise the plain test data path.
      return TestDataPackageAttribute.GetPackagePath(test) ?? test.TestDataPath;
    }

    public static TestDataFrameworkLocationHelper InitCompatibleDataPackagesAndGetLocationHelper(
      [NotNull] this BaseTestNoShell test, TargetFrameworkId? targetFrameworkId)
    {
      // Unlike InitDataPackages, this does not change the shell's framework location service and
      // always returns a new helper.
      var packageManager = test.InitDataPackages(TestPlatformAttribute.GetCompatiblePackages(targetFrameworkId),
        targetFrameworkId?.GetFrameworkName());

      return new TestDataFrameworkLocationHelper(packageManager);
    }
  }
}
