// Stand-in for the platform's change of one path in the file system: its kind, the path before and after it, and the
// changes below it (none here: the stand-ins report each path on its own).
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public sealed class FileSystemChangeDelta
  {
    public FileSystemChangeDelta(FileSystemPath path)
    {
      Path = path;
      OldPath = path;
    }

    public FileSystemChangeDelta(FileSystemChangeType changeType, FileSystemPath oldPath, FileSystemPath newPath)
    {
      ChangeType = changeType;
      OldPath = oldPath;
      Path = newPath;
    }

    public FileSystemChangeType ChangeType { get; } = FileSystemChangeType.CHANGED;

    /// <summary>The path as it was before the change.</summary>
    public FileSystemPath OldPath { get; }

    public IList<FileSystemChangeDelta> GetChildren() => new FileSystemChangeDelta[0];

    public FileSystemPath Path { get; }

    /// <summary>The path as it is after the change.</summary>
    public FileSystemPath NewPath => Path;

    /// <summary>This delta when it is the change of the path, else null.</summary>
    public FileSystemChangeDelta FindChangeDelta(FileSystemPath path) => path == Path ? this : null;
  }
}
