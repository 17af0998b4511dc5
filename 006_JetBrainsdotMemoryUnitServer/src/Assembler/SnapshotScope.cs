/*
 * Sets up the dependency container for one snapshot. The base scope gets its own sub-lifetime of
 * the given lifetime, and a separate root-then-model lifetime chain owns everything registered
 * here. The constructor registers query services, per-snapshot and per-set queries, then model
 * storage and type services, then traffic query services. Every one of these registrations is tied
 * to the model lifetime, so the singletons among them belong to that lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Assembler;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model;
using JetBrains.dotMemoryUnit.Server.Model;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.Lifetimes;

using Armature;
using Armature.Core;

namespace JetBrains.dotMemoryUnit.Server.Assembler
{
  public class SnapshotScope : SnapshotScopeCore
  {
    /// <summary>
    /// Prefix for this class's sub-lifetime ids. It hides SnapshotScopeCore.DebugId, which is why
    /// the base-constructor call names that field explicitly.
    /// </summary>
    private static readonly string DebugId = nameof(SnapshotScope);


    public SnapshotScope([NotNull] Lifetime lifetime, [NotNull] Builder parentBuilder, [NotNull] SnapshotDescriptor snapshotDescriptor) :
      base(lifetime.CreateSubLifetime(SnapshotScopeCore.DebugId), parentBuilder, snapshotDescriptor)
    {
      // Root and model lifetimes are siblings of the base scope's lifetime, not children of it;
      // both nest under the caller's lifetime.
      var rootLifetime = lifetime.CreateSubLifetime(DebugId + ".Root");
      var modelLifetime = rootLifetime.CreateSubLifetime(DebugId + ".Model");

      this.Builder.RegisterQueryService(modelLifetime);
      this.Builder.RegisterPerSnapshotQueries(modelLifetime);
      this.Builder.RegisterPerSetQueries(modelLifetime);

      RegisterModelComponents(this.Builder, modelLifetime);
      RegisterTrafficServices(this.Builder, modelLifetime);
    }

    private static void RegisterModelComponents(Builder builder, Lifetime lifetime)
    {
      // One MemoryDataStorage per model lifetime. The two storage interfaces below resolve through
      // this registration rather than naming their own type.
      builder.Treat<MemoryDataStorage>().AsIs().AsSingleton(lifetime);
      builder.Treat<IProbingScopeStateDataStorage>().As<MemoryDataStorage>();
      builder.Treat<ISharedCacheDataStorage>().As<MemoryDataStorage>();
      builder.Treat<ITypeInfoService>().AsCreated<TypeInfoService>();
      builder.Treat<ITypePersister>().AsCreated<TypePersister>();

      // The entity reference defers building the type persister to the builder, using whatever
      // lifetime it is handed and ignoring its first argument.
      builder.Treat<JetBrains.dotMemory.Core.IEntityReference<ITypePersister>>()
        .AsCreatedWith(() => new JetBrains.dotMemory.Model.EntityReference<ITypePersister>(
          (_, lt) => builder.Build<ITypePersister>(lt)));
    }

    private static void RegisterTrafficServices(Builder builder, Lifetime lifetime)
    {
      builder.Treat<IAllTrafficTypesReference>().AsCreated<AllTrafficTypesReference>();

      builder.Treat<ITrafficQueryService>().AsCreated<TrafficQueryService>().AsSingleton(lifetime);
      builder.Treat<ITrafficTypeQuerySyntaxSugar>().AsCreated<TrafficTypeQuerySyntaxSugar>().AsSingleton(lifetime);
      builder.Treat<TrafficTypeIdProperty>().AsIs().AsSingleton(lifetime);
      builder.Treat<TrafficNamespaceProperty>().AsIs().AsSingleton(lifetime);
      builder.Treat<TrafficAssemblyProperty>().AsIs().AsSingleton(lifetime);
      // Generators are registered without AsSingleton, unlike the properties above.
      builder.Treat<NamespaceTrafficGenerator>().AsIs();
      builder.Treat<IsOfTypeTrafficGenerator>().AsIs();
      builder.Treat<AssemblyTrafficGenerator>().AsIs();
    }
  }
}
