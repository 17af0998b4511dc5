// Stand-in for the memory profiler's converter of a raw snapshot of the core into a snapshot that the model reads.
using JetBrains.Common.Util;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Interface.Conversion.Profiler
{
  public interface ISnapshotConverter
  {
    void Convert(FileSystemPath rawSnapshotIndexFilePath, FileSystemPath targetIndexFilePath, IExecutionController executionController);
  }
}
