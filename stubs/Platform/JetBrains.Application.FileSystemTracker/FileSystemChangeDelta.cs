// Stand-in for the platform's change of one path in the file system.
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public sealed class FileSystemChangeDelta
  {
    public FileSystemChangeDelta(FileSystemPath path)
    {
      Path = path;
    }

    public FileSystemPath Path { get; }

    /// <summary>The path as it is after the change.</summary>
    public FileSystemPath NewPath => Path;

    /// <summary>This delta when it is the change of the path, else null.</summary>
    public FileSystemChangeDelta FindChangeDelta(FileSystemPath path) => path == Path ? this : null;
  }
}
