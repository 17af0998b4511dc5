// Stand-in for the platform's download of tool archives: a zip from a URL, extracted once into a folder of the cache
// (named after the archive, or as given) and reused while that folder is there.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using JetBrains.Util;

namespace JetBrains.Util.Networking
{
  public sealed class ToolsDownloadHelper
  {
    private readonly FileSystemPath myCacheFolder;
    private readonly bool myIsRunningInTeamCity;

    public ToolsDownloadHelper(FileSystemPath cacheFolder, bool isRunningInTeamCity)
    {
      myCacheFolder = cacheFolder;
      myIsRunningInTeamCity = isRunningInTeamCity;
    }

    public async Task<FileSystemPath> DownloadAndExtractZipArtifact(string artifactUrl, RelativePath folderName = null)
    {
      var name = folderName.IsNullOrEmpty() ? Path.GetFileNameWithoutExtension(new Uri(artifactUrl).AbsolutePath) : folderName.ToString();
      var target = myCacheFolder.Combine(name);
      if (target.ExistsDirectory)
        return target;
      var partial = myCacheFolder.Combine(name + ".tmp" + Guid.NewGuid().ToString("N"));
      using (var client = new HttpClient())
      using (var stream = await client.GetStreamAsync(artifactUrl).ConfigureAwait(false))
      using (var zip = new ZipArchive(stream, ZipArchiveMode.Read))
        zip.ExtractToDirectory(partial.FullPath);
      Directory.Move(partial.FullPath, target.FullPath);
      return target;
    }
  }
}
