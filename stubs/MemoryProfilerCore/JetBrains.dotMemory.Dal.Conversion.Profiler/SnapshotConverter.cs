// Stand-in for the memory profiler's converter of the core's raw snapshot into the snapshot file that the model reads.
// The raw snapshot of the stand-in core is a plain record; the converted one is that record with the time of the
// conversion.
using System;
using System.IO;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface.Conversion.Profiler;
using JetBrains.Util;

namespace JetBrains.dotMemory.Dal.Conversion.Profiler
{
  public sealed class SnapshotConverter : ISnapshotConverter
  {
    public static SnapshotConverter Create() => new SnapshotConverter();

    public void Convert(FileSystemPath rawSnapshotIndexFilePath, FileSystemPath targetIndexFilePath, IExecutionController executionController)
    {
      using (executionController.StartProgress(1))
        File.WriteAllText(targetIndexFilePath.FullPath, File.ReadAllText(rawSnapshotIndexFilePath.FullPath) + $"converted: {DateTime.Now:O}\n");
    }
  }
}
