// Stand-in for the memory profiler's scope of a profiling session: the session's description, the snapshots added to
// it, and a scope made for each of them.
using Armature;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Assembler
{
  public abstract class ProfilingSessionScopeCore : StandardFactory
  {
    private readonly Lifetime myLifetime;
    private readonly ListEvents<SnapshotDescriptor> mySnapshotDescriptors;
    private ListEvents<IFactory> mySnapshotSharedScopes;

    protected ProfilingSessionScopeCore(Lifetime lifetime, IProfilingSessionDescriptor profilingSessionDescriptor, Builder parentBuilder)
      : base("ProfilingSessionScope", parentBuilder)
    {
      myLifetime = lifetime;
      mySnapshotDescriptors = new ListEvents<SnapshotDescriptor>(lifetime, "SnapshotDescriptors");
      SnapshotScopesList = new ListEvents<ISnapshotScope>(lifetime, "SnapshotScopes");
      Builder.Treat<IProfilingSessionDescriptor>().AsInstance(profilingSessionDescriptor);
      Builder.Treat<ListEvents<SnapshotDescriptor>>().AsInstance(mySnapshotDescriptors);
      Builder.Treat<IReadonlyCollectionEvents<ISnapshotScope>>().AsInstance(SnapshotScopesList);
    }

    /// <summary>The scopes of the session's snapshots, as the derived scope adds them.</summary>
    protected ListEvents<ISnapshotScope> SnapshotScopesList { get; }

    /// <summary>The factories made for the snapshots added so far; from the first read on, each snapshot added gets
    /// one.</summary>
    public IReadonlyCollectionEvents<IFactory> SnapshotSharedScopes
    {
      get
      {
        if (mySnapshotSharedScopes == null)
        {
          mySnapshotSharedScopes = new ListEvents<IFactory>(myLifetime, "SnapshotSharedScopes");
          mySnapshotDescriptors.ForEachItem(myLifetime, (_, descriptor) => mySnapshotSharedScopes.Add(CreateSnapshotScopeFactory(descriptor)));
        }
        return mySnapshotSharedScopes;
      }
    }

    protected abstract IFactory CreateSnapshotScopeFactory(SnapshotDescriptor snapshotDescriptor);
  }
}
