// Stand-in for the profiler's mark of a component that the container of an open snapshot creates, living as long as the snapshot.
using System;

namespace JetBrains.DotTrace.DataStructures.Snapshot
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SnapshotComponentAttribute : Attribute
  {
  }
}
