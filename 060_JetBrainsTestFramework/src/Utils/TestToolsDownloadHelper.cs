/*
 * Finds a persistent cache folder, downloads zip artifacts into it, and merges several artifact
 * folders into one target guarded by a stamp file. The stamp holds the part folder names joined by
 * '/' and then an expected file count. If the stamp still matches, aggregation is skipped;
 * otherwise the target is cleared, refilled, re-stamped and checked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Build.Helpers.TeamCity;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Networking;

namespace JetBrains.TestFramework.Utils
{
  public static class TestToolsDownloadHelper
  {
    private static readonly ILogger ourLogger = Logger.GetLogger(typeof (TestToolsDownloadHelper));

    /// <summary>
    ///   Returns cache folder, which is suitable for storing big sources on Windows and Unix platforms.
    ///   Do not store intermediate copies over there and build artifacts.
    /// </summary>
    public static FileSystemPath GetPersistentCacheFolder()
    {
      // On TeamCity the agent's persistent cache folder is used; elsewhere the shared temp folder.
      if (TeamCityProperties.GetIsRunningInTeamCity())
        return TeamCityProperties.CreateFromRunningTeamCity().GetPersistentCacheFolder();
      return CompanySpecificFolderLocations.TempFolder;
    }

    public static async Task<FileSystemPath> DownloadAndExtractZipArtifactIntoPersistentCache(string artifactUrl,
      RelativePath folderName = null)
    {
      var isRunningInTeamCity = TeamCityProperties.GetIsRunningInTeamCity();
      var toolsDownloadHelper = new ToolsDownloadHelper(GetPersistentCacheFolder(), isRunningInTeamCity);
      return await toolsDownloadHelper.DownloadAndExtractZipArtifact(artifactUrl, folderName).ConfigureAwait(false);
    }

    private const string StampFileName = "jet-file-stamp.txt";

    /// <remarks>Can be called on same folder not simultaneously</remarks>
    public static void AggregateArtifactsIn(FileSystemPath target, params FileSystemPath[] parts)
    {
      if (HasValidStamp(target, parts))
      {
        ourLogger.Verbose("Folder {0} already contains all artifacts", target);
        return;
      }
      // Clearing old content stops leftover files from making the count disagree with the new
      // stamp.
      if (!target.ExistsDirectory)
        target.CreateDirectory();
      else
        FileSystemPathEx.CleanUpChildren(target, null);

      // Each part's own stamp file is left out of the copy, so only the target's stamp remains.
      foreach (FileSystemPath publishDir in parts)
        publishDir.CopyDirectory(target, true, new List<FileSystemPath> { publishDir / StampFileName });

      WriteStamp(target, parts);
      // The check runs again to confirm the copied files match the stamp's count; parts sharing
      // relative file names overwrite each other, leave fewer files and cause a throw.
      if (!HasValidStamp(target, parts))
        throw new InvalidOperationException("After aggregating artifacts stamp file is invalid at " + target);
    }

    private static long GetFilesCount(FileSystemPath folder)
    {
      return folder.GetChildren(mask: null, flags: PathSearchFlags.ExcludeDirectories
                                                   | PathSearchFlags.RecurseIntoSubdirectories).Count;
    }

    private static void WriteStamp(FileSystemPath targetFolder, FileSystemPath[] artifacts)
    {
      // One file is subtracted per part for the stamp it is expected to hold, and one is added for
      // the target's stamp. For example, parts with 5 and 3 files give 4 + 2 + 1 = 7.
      var filesCount = (artifacts.Sum(path => GetFilesCount(path) - 1) + 1 /* stamp file */).ToString();
      ourLogger.Verbose("Write file count: {0} in stamp file", filesCount);
      (targetFolder / StampFileName).WriteAllText(artifacts.Select(path => path.Name).AggregateString("/") + "/" + filesCount, Encoding.UTF8);
    }

    private static bool HasValidStamp(FileSystemPath targetFolder, FileSystemPath[] artifacts)
    {
      FileSystemPath fileStamp = targetFolder / StampFileName;
      if (!fileStamp.ExistsFile) return false;
      string stampContent = fileStamp.ReadAllText2(Encoding.UTF8).Text.Trim();
      var stampParts = stampContent.Split('/');
      // The stamp must hold one name per part plus the count, so a different number of parts makes
      // it invalid.
      if (stampParts.Length != artifacts.Length + 1)
        return false;

      string countInStamp = stampParts[stampParts.Length - 1];
      string countInFolder = GetFilesCount(targetFolder).ToString();
      // Both the part names, in order, and the recursive file count must match; adding or removing
      // any file in the target fails the count.
      if (artifacts.Select(path => path.Name).SequenceEqual(stampParts.Take(stampParts.Length - 1)) && countInStamp == countInFolder)
        return true;

      ourLogger.Warn("Folder content was modified. Details: stamp file={0}, now={1}/{2}", stampContent,
        artifacts.Select(path => path.Name).AggregateString("/"), countInFolder);
      return false;
    }
  }
}
