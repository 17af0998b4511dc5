/*
 * Fulfils the snapshot conversion contract without converting anything: the raw snapshot keeps its
 * format and is only moved from the raw index path to the target index path.
 */
using JetBrains.Application.Progress;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface.Conversion.Profiler;
using JetBrains.Profiler.Snapshot.Storage;
using JetBrains.Util;
// MelbeTra disable ArgumentsStyleLiteral

namespace JetBrains.dotMemory.Shellless.Snapshot
{
  public sealed class NoopSnapshotConverter : ISnapshotConverter
  {
    public void Convert (FileSystemPath rawSnapshotIndexFilePath, FileSystemPath targetIndexFilePath,
                         IExecutionController executionController)
    {
      SnapshotUtil.Move (NullProgressIndicator.Create(), rawSnapshotIndexFilePath, targetIndexFilePath);
    }
  }
}
