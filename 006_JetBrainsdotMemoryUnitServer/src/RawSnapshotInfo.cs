/*
 * Carries a snapshot's id, order number, index file path and process info exactly as SnapshotInfo
 * does. Only the type differs, which marks it as not yet converted.
 */
using System;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  [Serializable]
  public class RawSnapshotInfo : SnapshotInfo
  {
    public RawSnapshotInfo(SnapshotId snapshotId, int orderNumber, FileSystemPath snapshotIndexFilePath, ProcessInfo processInfo)
      : base(snapshotId, orderNumber, snapshotIndexFilePath, processInfo)
    {
    }
  }
}
