/*
 * Strips from a file name every character that Path.GetInvalidFileNameChars reports for the
 * current platform, and returns the input unchanged when nothing was removed.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Collections;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters
{
  public static class FilenameCleaner
  {
    public static string RemoveInvalidFileNameChars(string fileName)
    {
      var invalidChars = Path.GetInvalidFileNameChars().ToJetHashSet();
      var arrayFileName = fileName.Where(c => !invalidChars.Contains(c)).ToArray();
      if (arrayFileName.Length == fileName.Length) return fileName;
      // Every character was invalid, so a fixed name replaces the empty result.
      if (arrayFileName.Length == 0) return "Untitled";
      return new String(arrayFileName);
    }
  }
}
