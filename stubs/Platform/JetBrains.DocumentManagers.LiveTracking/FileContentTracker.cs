// Stand-in for the platform's tracker of the contents of files: it tells whether a file's content differs from what it
// had when last asked (a file not asked about before has changed).
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using JetBrains.Application;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.LiveTracking
{
  [ShellComponent]
  public class FileContentTracker
  {
    private readonly Dictionary<string, string> myHashes = new Dictionary<string, string>();

    public bool HasContentChanged(FileSystemPath path)
    {
      string hash;
      try
      {
        using (var sha = SHA1.Create())
          hash = File.Exists(path.FullPath) ? System.Convert.ToBase64String(sha.ComputeHash(File.ReadAllBytes(path.FullPath))) : "";
      }
      catch (IOException)
      {
        return true;
      }
      lock (myHashes)
      {
        var changed = !myHashes.TryGetValue(path.FullPath, out var old) || old != hash;
        myHashes[path.FullPath] = hash;
        return changed;
      }
    }
  }
}
