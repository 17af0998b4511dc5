// Stand-in for the memory profiler's id of a snapshot: the snapshot's guid.
using System;
using JetBrains.dotMemory.Core;

namespace JetBrains.dotMemory.Dal.Interface
{
  [Serializable]
  public sealed class SnapshotId : IEquatable<SnapshotId>
  {
    public SnapshotId(Guid guid)
    {
      Guid = guid;
    }

    public Guid Guid { get; }

    public static explicit operator Uid(SnapshotId id) => new Uid(id.Guid);

    public bool Equals(SnapshotId other) => other != null && Guid == other.Guid;

    public override bool Equals(object obj) => Equals(obj as SnapshotId);

    public override int GetHashCode() => Guid.GetHashCode();

    public override string ToString() => Guid.ToString();
  }
}
