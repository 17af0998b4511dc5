/*
 * Reserves a file name that no other file uses by creating an empty file there, trying the given
 * path first and then numbered variants.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotMemory.Shellless.Utils
{
  public static class UniqueFileUtils
  {
    /// <summary>
    /// Makes first unique path by adding suffixes if needed.
    /// </summary>
    /// <param name="filePath">The File path to try.</param>
    public static FileSystemPath MakeUniqueFile ([NotNull] this FileSystemPath filePath)
    {
      var outputDirectory = filePath.Directory;
      if (!outputDirectory.IsEmpty)
        outputDirectory.CreateDirectory();

      if (TryCreateNewFile (filePath))
        return filePath;

      var outputFileNameWithoutExtension = filePath.NameWithoutExtension;
      var outputFileNameExtensionWithDot = filePath.ExtensionWithDot;
      // For "dump.dmw" the attempts run from "dump.[1].dmw" to "dump.[16].dmw"; if all sixteen
      // fail, an IOException is thrown.
      for (var i = 1; i <= 16; ++i)
      {
        var path = outputDirectory / String.Format ("{0}.[{1}]{2}", outputFileNameWithoutExtension, i, outputFileNameExtensionWithDot);
        if (TryCreateNewFile (path))
          return path;
      }

      throw new IOException ("Unable to create uniquely named file.");
    }

    private static bool TryCreateNewFile ([NotNull] FileSystemPath path)
    {
      try
      {
        // CreateNew fails when the file exists, and the empty file is left on disk so the name
        // stays taken. Any exception, not only an existing file, counts as the name being taken.
        using (path.OpenStream (FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
        {
          // Create & close
        }
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }
  }
}
