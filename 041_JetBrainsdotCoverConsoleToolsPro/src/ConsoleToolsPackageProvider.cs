/*
 * Builds the command-line tools package at run time from the files next to the running assembly,
 * either as a zip on disk or as a copy into a folder. Both paths scan that directory recursively
 * and keep only the files the package filter accepts. Each kept file is paired with its subfolder
 * path relative to the scanned directory. The plugin XML from the embedded resources is then
 * written at the package root.
 */
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using JetBrains.Application;
using JetBrains.Extension;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleTools.Product
{
  [ShellComponent]
  internal class ConsoleToolsPackageProvider : IConsoleToolsPackageProvider
  {
    public void CreateZip(string targetFileName)
    {
      var filesEntries = GetFileEntries();
      using (var zip = new ZipFile())
      {
        // A threshold of -1 turns off DotNetZip's parallel deflate, so entries are compressed on
        // one thread.
        zip.ParallelDeflateThreshold = -1;

        foreach (var fileEntry in filesEntries)
        {
          // The second argument is the folder inside the archive, so a file found under sub\x64
          // lands under that same path; root files get an empty folder.
          zip.AddFile(fileEntry.Key, fileEntry.Value);
        }

        zip.AddEntry(TeamCityPluginXml.XmlFileName, GetTeamCityXmlContent());

        zip.Save(targetFileName);
      }
    }

    public void CopyPackageFilesToFolder(string targetFolder)
    {
      var filesEntries = GetFileEntries();
      var targetFolderPath = FileSystemPath.Parse(targetFolder);
      foreach (var fileEntry in filesEntries)
      {
        var sourceFileName = FileSystemPath.Parse(fileEntry.Key);

        var destFolderPath = targetFolderPath.Combine(fileEntry.Value);

        if (!destFolderPath.ExistsDirectory)
          destFolderPath.CreateDirectory();
        var targetFilePath = destFolderPath.Combine(sourceFileName.Name);

        // File.Copy without the overwrite flag throws if the target file already exists, so the
        // target folder must not already hold these files.
        File.Copy(sourceFileName.FullPath, targetFilePath.FullPath);
      }

      File.WriteAllBytes(targetFolderPath.Combine(TeamCityPluginXml.XmlFileName).FullPath, GetTeamCityXmlContent());
    }

    private IEnumerable<KeyValuePair<string, string>> GetFileEntries()
    {
      var containingDirFullName = GetType().Assembly.GetPath().Directory.FullPath;
      var fileEntries = new List<KeyValuePair<string, string>>();
      CollectFiles(containingDirFullName, string.Empty, fileEntries);
      return fileEntries;
    }
    /// <summary>
    /// Walks depth-first: it lists the files of one directory before descending into its
    /// subdirectories. Each key is the full source path and each value is the folder prefix built
    /// up so far, for example "a" and then "a\b".
    /// </summary>
    private static void CollectFiles(string directory, string relativePrefix, ICollection<KeyValuePair<string, string>>  fileEntries)
    {
      foreach (var file in Directory.GetFiles(directory))
      {
        if (DotCoverConsolePackageFilter.Accepts(file))
        {
          fileEntries.Add(new KeyValuePair<string, string>(file, relativePrefix));
        }
      }

      foreach (var subDir in Directory.GetDirectories(directory))
      {
        var subRelativePrefix = Path.Combine(relativePrefix, Path.GetFileName(subDir) ?? string.Empty);
        CollectFiles(subDir, subRelativePrefix, fileEntries);
      }
    }

    private static byte[] GetTeamCityXmlContent()
    {
      using (var xmlStream = TeamCityPluginXml.GetXmlStream())
        return xmlStream.ReadAllBytes();
    }
  }
}
