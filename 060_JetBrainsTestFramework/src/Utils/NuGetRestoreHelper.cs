/*
 * Ensures a NuGet package is in the user's global packages folder, resolved from the NuGet
 * settings found at the given directory, and returns its .nupkg file as a file item. When the
 * exact id and version is missing, it downloads it from the configured sources, blocking until
 * done, then looks the package up again in the local repository.
 */
using JetBrains.Util;
using JetBrains.Util.Storage;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Packaging.Core;
using NuGet.PackageManagement;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.Repositories;

namespace JetBrains.TestFramework.Utils
{
  public static class NuGetRestoreHelper
  {
    public static SimpleFileItem RestoreAndGetNupkgItem(FileSystemPath nuGetConfigDir, PackageIdentity packageIdentity)
    {
      var nuGetSettings = NuGet.Configuration.Settings.LoadDefaultSettings(nuGetConfigDir.FileAccessPath);
      var userPackagesFolder = FileSystemPath.Parse(SettingsUtility.GetRepositoryPath(nuGetSettings), strategy: FileSystemPathInternStrategy.Content);
      var userPackages = new NuGetv3LocalRepository(userPackagesFolder.FileAccessPath);
      // The download runs only when this exact id and version is absent locally.
      if (!userPackages.Exists(packageIdentity.Id, packageIdentity.Version))
      {
        var sourceRepositoryProvider = new SourceRepositoryProvider(nuGetSettings, Repository.Provider.GetCoreV3());
        var sourceCacheContext = NullSourceCacheContext.Instance;
        var packageDownloadContext = new PackageDownloadContext(sourceCacheContext);
        // Downloads into the global packages folder with no source cache and a no-op logger; Wait
        // blocks until the download ends.
        var downloadTask = PackageDownloader.GetDownloadResourceResultAsync(sourceRepositoryProvider.GetRepositories(), packageIdentity, packageDownloadContext, userPackagesFolder.FileAccessPath, NullLogger.Instance, System.Threading.CancellationToken.None);
        downloadTask.ConfigureAwait(false);
        downloadTask.Wait();
        // Only the files left on disk are used, so the download result is disposed at once.
        downloadTask.Result.Dispose();
      }

      // Clears the repository's cached view of this id, so FindPackage also sees a package added
      // by the download above.
      userPackages.ClearCacheForIds(new[] { packageIdentity.Id });
      var packageInfo = userPackages.FindPackage(packageIdentity.Id, packageIdentity.Version);
      return SimpleFileItem.CreateFromDisk(FileSystemPath.Parse(packageInfo.ZipPath, strategy: FileSystemPathInternStrategy.Content));
    }
  }
}
