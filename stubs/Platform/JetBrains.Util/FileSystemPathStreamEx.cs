// Stand-in for the platform's writing of a file through a stream that no one else may open while it is written, or
// through a text writer (UTF-8); the reading of a file through a text reader.
using System;
using System.IO;

namespace JetBrains.Util
{
  public static class FileSystemPathStreamEx
  {
    public static void WriteStreamExclusive(this FileSystemPath path, Action<Stream> write)
    {
      using (var stream = new FileStream(path.FullPath, FileMode.Create, FileAccess.Write, FileShare.None))
        write(stream);
    }

    public static void ReadTextStream(this FileSystemPath path, Action<StreamReader> read)
    {
      using (var reader = new StreamReader(path.FullPath))
        read(reader);
    }

    public static void WriteTextStream(this FileSystemPath path, Action<StreamWriter> write)
    {
      using (var writer = new StreamWriter(path.FullPath))
        write(writer);
    }
  }
}
