// Stand-in for the platform's safe access to a small binary file of settings: a save writes a temporary file and then
// puts it in place, so that the file is whole or absent; a file that can't be read is thrown away (deleted), and the
// reader keeps its defaults.
using System;
using System.IO;
using JetBrains.Util.Logging;

namespace JetBrains.Util.FilePersistence
{
  public class SafeFileThrowAwayAccess
  {
    private readonly FileSystemPath myPath;

    public SafeFileThrowAwayAccess(FileSystemPath path)
    {
      myPath = path;
    }

    /// <summary>Reads the file, if there is one.</summary>
    public void Load(Action<BinaryReader> read)
    {
      if (!myPath.ExistsFile)
        return;
      try
      {
        using (var reader = new BinaryReader(myPath.OpenStream(FileMode.Open, FileAccess.Read, FileShare.Read)))
          read(reader);
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
        Logger.CatchSilent(myPath.DeleteFile);
      }
    }

    public void Save(Action<BinaryWriter> write)
    {
      var temporary = myPath.AddSuffix(".tmp");
      try
      {
        myPath.Directory.CreateDirectory();
        using (var writer = new BinaryWriter(temporary.OpenStream(FileMode.Create, FileAccess.Write, FileShare.None)))
          write(writer);
        if (myPath.ExistsFile)
          File.Replace(temporary.FullPath, myPath.FullPath, null);
        else
          File.Move(temporary.FullPath, myPath.FullPath);
      }
      catch (Exception exception)
      {
        Logger.LogExceptionSilently(exception);
        Logger.CatchSilent(temporary.DeleteFile);
      }
    }
  }
}
