// Stand-in for the memory profiler's scope of one snapshot: knows the snapshot's description and id.
using Armature;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Assembler
{
  public class SnapshotScopeCore : StandardFactory, ISnapshotScope
  {
    public static readonly string DebugId = nameof(SnapshotScopeCore);

    public SnapshotScopeCore(Lifetime lifetime, Builder parentBuilder, SnapshotDescriptor snapshotDescriptor) : base(DebugId, parentBuilder)
    {
      SnapshotId = snapshotDescriptor.SnapshotId;
      Builder.Treat<SnapshotDescriptor>().AsInstance(snapshotDescriptor);
      Builder.Treat<ISnapshotScope>().AsInstance(this);
    }

    public SnapshotId SnapshotId { get; }
  }
}
