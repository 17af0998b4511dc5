// Stand-in for NuGet's package downloader: asks each source repository in turn for the package through its download
// resource (NuGet.Protocol), and returns the first result that finds it; a package that a source hands as a stream (a
// local folder feed) is added to the global packages folder first.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Packaging.Core;
using NuGet.Packaging.Signing;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;

namespace NuGet.PackageManagement
{
  public static class PackageDownloader
  {
    public static async Task<DownloadResourceResult> GetDownloadResourceResultAsync(IEnumerable<SourceRepository> sources, PackageIdentity packageIdentity,
      PackageDownloadContext downloadContext, string globalPackagesFolder, ILogger logger, CancellationToken token)
    {
      foreach (var source in sources)
      {
        var resource = await source.GetResourceAsync<DownloadResource>(token).ConfigureAwait(false);
        if (resource == null)
          continue;
        var result = await resource.GetDownloadResourceResultAsync(packageIdentity, downloadContext, globalPackagesFolder, logger, token).ConfigureAwait(false);
        if (result.Status == DownloadResourceResultStatus.Available && result.PackageStream != null && globalPackagesFolder != null)
          using (result)
            return await GlobalPackagesFolderUtility.AddPackageAsync(source.PackageSource.Source, packageIdentity, result.PackageStream, globalPackagesFolder,
              Guid.Empty, downloadContext.ClientPolicyContext ?? ClientPolicyContext.GetClientPolicy(NullSettings.Instance, logger), logger, token).ConfigureAwait(false);
        if (result.Status == DownloadResourceResultStatus.Available || result.Status == DownloadResourceResultStatus.AvailableWithoutStream)
          return result;
        result.Dispose();
      }
      throw new FatalProtocolException(string.Format("Package '{0}' is not found in the sources.", packageIdentity));
    }
  }
}
