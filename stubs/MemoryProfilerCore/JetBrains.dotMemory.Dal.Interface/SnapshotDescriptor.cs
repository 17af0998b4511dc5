// Stand-in for the memory profiler's description of a snapshot of a session: its order, id, name and file.
using JetBrains.Common.Util.DataPipes;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface
{
  public sealed class SnapshotDescriptor
  {
    public SnapshotDescriptor(uint index, SnapshotId snapshotId, IDataProvider<string> name, FileSystemPath indexFilePath)
    {
      Index = index;
      SnapshotId = snapshotId;
      Name = name;
      IndexFilePath = indexFilePath;
    }

    public uint Index { get; }

    public SnapshotId SnapshotId { get; }

    public IDataProvider<string> Name { get; }

    public FileSystemPath IndexFilePath { get; }
  }
}
