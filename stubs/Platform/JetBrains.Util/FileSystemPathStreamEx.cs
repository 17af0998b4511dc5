// Stand-in for the platform's writing of a file through a stream that no one else may open while it is written.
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
  }
}
