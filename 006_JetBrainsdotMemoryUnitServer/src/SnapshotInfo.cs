/*
 * Serializable records describing a snapshot and the process it came from. ProcessInfo counts two
 * instances as equal when their process ids match, whatever their executable paths.
 */
using System;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  [Serializable]
  public class SnapshotInfo
  {
    public readonly SnapshotId SnapshotId;
    public readonly int OrderNumber;
    public readonly FileSystemPath SnapshotIndexFilePath;
    public readonly ProcessInfo ProcessInfo;

    public SnapshotInfo(SnapshotId snapshotId, int orderNumber, FileSystemPath snapshotIndexFilePath, ProcessInfo processInfo)
    {
      SnapshotId = snapshotId;
      OrderNumber = orderNumber;
      SnapshotIndexFilePath = snapshotIndexFilePath;
      ProcessInfo = processInfo;
    }

    public override string ToString()
    {
      // Formats as order number, id and index path, then the process as id:executable.
      return $"Snapshot: {OrderNumber} {SnapshotId} {SnapshotIndexFilePath}, {ProcessInfo}";
    }
  }

  [Serializable]
  public class ProcessInfo : IEquatable<ProcessInfo>
  {
    public readonly int ProcessId;
    public readonly FileSystemPath Executable;

    public ProcessInfo(int processId, FileSystemPath executable)
    {
      ProcessId = processId;
      Executable = executable;
    }

    /// <summary>
    /// Executable is ignored, so the same id with different paths compares equal; null is never
    /// equal.
    /// </summary>
    public bool Equals(ProcessInfo other)
    {
      return other != null && ProcessId == other.ProcessId;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as ProcessInfo);
    }

    public override int GetHashCode()
    {
      // The id alone is the hash, consistent with Equals.
      return ProcessId;
    }

    public override string ToString()
    {
      return $"{ProcessId}:{Executable}";
    }
  }
}
