// Stand-in for the memory profiler's registration helpers: singletons that live for a lifetime, which their
// constructors get, and the model services of a snapshot scope.
using Armature;
using Armature.Core;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Queries;
using JetBrains.dotMemory.Model.Interface.Snapshot;
using JetBrains.dotMemory.Model.Interface.Traffic;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Assembler
{
  public static class AssemblerEx
  {
    /// <summary>Made once; a Lifetime parameter of its constructor gets the lifetime.</summary>
    public static CreationTuner AsSingleton(this CreationTuner tuner, Lifetime lifetime) =>
      tuner.UsingParameters(ForParameter.OfType<Lifetime>().UseValue(lifetime)).AsSingleton();

    public static void RegisterQueryService(this Builder builder, Lifetime lifetime)
    {
      builder.Treat<IQueryService>().AsCreated<QueryService>().AsSingleton(lifetime);
    }

    /// <summary>The snapshot's own services, read from its file.</summary>
    public static void RegisterPerSnapshotQueries(this Builder builder, Lifetime lifetime)
    {
      builder.Treat<SnapshotHeap>().AsCreatedWith<SnapshotDescriptor>(descriptor => SnapshotHeap.Read(descriptor.IndexFilePath)).AsSingleton(lifetime);
      builder.Treat<ISnapshot>().As<SnapshotHeap>();
      builder.Treat<ITrafficService>().As<SnapshotHeap>();
      builder.Treat<ITypeTrafficAggregator>().As<SnapshotHeap>();
      builder.Treat<IMetadataService>().As<SnapshotHeap>();
      builder.Treat<IObjectTypeCollection>().As<SnapshotHeap>();
      builder.Treat<IObjectSizeCollection>().As<SnapshotHeap>();
      builder.Treat<IEntityReference<IObjectTypeCollection>>().AsCreatedWith<SnapshotHeap>(heap => new EntityReference<IObjectTypeCollection>((_, __) => heap));
      builder.Treat<IEntityReference<IObjectSizeCollection>>().AsCreatedWith<SnapshotHeap>(heap => new EntityReference<IObjectSizeCollection>((_, __) => heap));
      builder.Treat<IAllObjectsSetReference>().AsCreated<AllObjectsSetReference>();
    }

    public static void RegisterPerSetQueries(this Builder builder, Lifetime lifetime)
    {
      builder.Treat<IObjectByTypeAggregator>().AsCreated<ObjectByTypeAggregator>().AsSingleton(lifetime);
    }
  }
}
