/*
 * Builds a throwaway NuGet setup in SetUp: a nuget.config naming a packages folder and one local
 * folder feed, and a Test.Data 1.0.0 package saved into that feed. The tests then restore through
 * NuGetRestoreHelper. A present version lands in the packages folder and is later found there
 * without the feed. A missing version fails and leaves no folder behind.
 */
using System;
using System.IO;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Versioning;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  /// <summary>A test data package restored from a folder feed that a nuget.config names, into its packages folder.</summary>
  [TestFixture]
  public class NuGetRestoreHelperTests
  {
    /// <summary>
    /// Root folder of one test, unique per run, deleted in TearDown.
    /// </summary>
    private string myRoot;

    [SetUp]
    public void SetUp()
    {
      myRoot = Path.Combine(Path.GetTempPath(), "nugetrestore" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(myRoot, "feed"));
      // repositoryPath sends restored packages to myRoot/packages, and clear drops inherited
      // sources, so the local feed is the only one asked.
      File.WriteAllText(Path.Combine(myRoot, "nuget.config"),
        "<configuration><config><add key=\"repositoryPath\" value=\"" + Path.Combine(myRoot, "packages") + "\" /></config>" +
        "<packageSources><clear /><add key=\"local\" value=\"" + Path.Combine(myRoot, "feed") + "\" /></packageSources></configuration>");
      // Id, version, description and an author are set because the builder needs them to save a
      // package.
      var builder = new PackageBuilder { Id = "Test.Data", Version = NuGetVersion.Parse("1.0.0"), Description = "Test data" };
      builder.Authors.Add("tests");
      // One small content file, so the package is not empty.
      builder.Files.Add(new PhysicalPackageFile(new MemoryStream(new byte[] { 1, 2, 3 })) { TargetPath = "content/data.bin" });
      using (var stream = File.Create(Path.Combine(myRoot, "feed", "Test.Data.1.0.0.nupkg")))
        builder.Save(stream);
    }

    [TearDown]
    public void TearDown() => Directory.Delete(myRoot, true);

    [Test]
    public void PackageIsDownloadedOnceIntoThePackagesFolder()
    {
      var identity = new PackageIdentity("Test.Data", NuGetVersion.Parse("1.0.0"));
      Assert.That(NuGetRestoreHelper.RestoreAndGetNupkgItem(FileSystemPath.Parse(myRoot), identity), Is.Not.Null);
      // The package is laid out under lower-cased id and version folders.
      Assert.That(File.Exists(Path.Combine(myRoot, "packages", "test.data", "1.0.0", "test.data.1.0.0.nupkg")), Is.True);

      // Already in the packages folder: taken from there, the feed not asked.
      Directory.Delete(Path.Combine(myRoot, "feed"), true);
      // The feed was deleted just before, so this success can only come from the packages folder.
      Assert.That(NuGetRestoreHelper.RestoreAndGetNupkgItem(FileSystemPath.Parse(myRoot), identity), Is.Not.Null);
    }

    [Test]
    public void PackageMissingFromTheFeedFails()
    {
      var identity = new PackageIdentity("Test.Data", NuGetVersion.Parse("2.0.0"));
      // Version 2.0.0 is absent from the feed; the failure surfaces as an AggregateException.
      Assert.That(() => NuGetRestoreHelper.RestoreAndGetNupkgItem(FileSystemPath.Parse(myRoot), identity), Throws.InstanceOf<AggregateException>());
      // A failed restore leaves no version folder behind.
      Assert.That(Directory.Exists(Path.Combine(myRoot, "packages", "test.data", "2.0.0")), Is.False);
    }
  }
}
