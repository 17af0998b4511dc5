// Stand-in for the platform's handle of a request to follow a file's changes.
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public sealed class FileSystemTrackerRequestCookie
  {
    internal FileSystemTrackerRequestCookie(FileSystemPath path)
    {
      Path = path;
    }

    public FileSystemPath Path { get; }
  }
}
