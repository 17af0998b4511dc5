// Stand-in for the platform's arguments of making files writable: the project's files and other paths to make writable,
// the files not to open in editors, whether edits in memory are allowed, and the result with its message.
using System.Collections.Generic;
using System.Linq;
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Model2.Transaction
{
  public sealed class MakingWritableEventArgs
  {
    public MakingWritableEventArgs(IEnumerable<IProjectFile> filesToMakeWritable) =>
      FilesToMakeWritable = filesToMakeWritable.ToList();

    public List<IProjectFile> FilesToMakeWritable { get; }

    public List<FileSystemPath> PathsToMakeWritable { get; } = new List<FileSystemPath>();

    public List<IProjectFile> SkipOpen { get; } = new List<IProjectFile>();

    public bool IsInMemoryEditsAllowed { get; set; }

    public bool IsEmpty => FilesToMakeWritable.Count == 0 && PathsToMakeWritable.Count == 0;

    public EnsureWritableResult Result { get; set; } = EnsureWritableResult.SUCCESS;

    public string Message { get; set; }
  }
}
