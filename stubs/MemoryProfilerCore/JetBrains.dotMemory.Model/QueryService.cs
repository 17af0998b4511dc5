// Stand-in for the memory profiler's object queries of a snapshot: each clause keeps the objects of a set that meet
// its condition. The stand-in heap has no references between objects, so an object retains only itself, no object is
// dominated by another, and none is reached from an event handler.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Comparison;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Comparison;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Queries;
using JetBrains.Util;

namespace JetBrains.dotMemory.Model
{
  public sealed class QueryService : IQueryService, IQuerySyntaxSugar
  {
    private readonly SnapshotHeap myHeap;

    public QueryService(SnapshotHeap heap)
    {
      myHeap = heap;
    }

    public IObjectSetGenerator Select(Func<IQuerySyntaxSugar, IQueryClause> clause) => clause(this).GetGenerator();

    public IQueryClause AllocatedAfterGCNumber(GCNumber gcNumber) => Where(o => o.AllocatedAfter >= gcNumber);

    public IQueryClause NewObjectsSet(ComparisonInfo comparison) => Where(o => !Addresses(comparison.OldSnapshot).Contains(o.Address));

    public IQueryClause SurvivedObjectsSet(SurvivedObjectsOrigin origin, ComparisonInfo comparison) =>
      Where(o => Addresses(origin == SurvivedObjectsOrigin.NewSnapshot ? comparison.OldSnapshot : comparison.NewSnapshot).Contains(o.Address));

    public IQueryClause DeadObjectsSet(ComparisonInfo comparison) => Where(o => !Addresses(comparison.NewSnapshot).Contains(o.Address));

    public IQueryClause RetainedObjectsSet => Where(o => true);

    public IQueryClause EventHandlersDescendants() => Where(o => false);

    public IQueryClause IsNotDominated() => Where(o => true);

    public IQueryProperty<IEnumerable<TypeId>> TypeId => new Property<IEnumerable<TypeId>>(this, (o, ids) => ids.Contains(o.TypeId));

    public IQueryProperty<IReadOnlyCollection<string>> Assembly =>
      new Property<IReadOnlyCollection<string>>(this, (o, names) => names.Any(name => new Wildcard(name, false).IsMatch(Declaration(o).Module.Name)));

    public IQueryProperty<IReadOnlyCollection<IReadOnlyCollection<string>>> Namespace =>
      new Property<IReadOnlyCollection<IReadOnlyCollection<string>>>(this, (o, namespaces) =>
        namespaces.Any(parts => Declaration(o).Namespace.Parts.Take(parts.Count).SequenceEqual(parts)));

    private ITypeDeclaration Declaration(HeapObject o) => myHeap.GetRuntimeType(o.TypeId).GetRelevantDeclaration();

    private static HashSet<long> Addresses(ISnapshotScope snapshot) => new HashSet<long>(snapshot.Create<SnapshotHeap>().Objects.Select(o => o.Address));

    private IQueryClause Where(Func<HeapObject, bool> condition) => new Clause(myHeap, condition);

    private sealed class Clause : IQueryClause, IObjectSetGenerator
    {
      private readonly SnapshotHeap myHeap;
      private readonly Func<HeapObject, bool> myCondition;

      public Clause(SnapshotHeap heap, Func<HeapObject, bool> condition)
      {
        myHeap = heap;
        myCondition = condition;
      }

      public IObjectSetGenerator GetGenerator() => this;

      public IEnumerable<ObjectNumber> GetObjectSet(IObjectSetReference superset, IExecutionController executionController)
      {
        using (var lifetime = new TransientLifetime("GetObjectSet"))
          return superset.GetEntity(executionController, lifetime).Where(number => myCondition(myHeap.Objects[(int) number])).ToList();
      }
    }

    private sealed class Property<TValues> : IQueryProperty<TValues>
    {
      private readonly QueryService myService;
      private readonly Func<HeapObject, TValues, bool> myBelongs;

      public Property(QueryService service, Func<HeapObject, TValues, bool> belongs)
      {
        myService = service;
        myBelongs = belongs;
      }

      public IQueryClause BelongsTo(TValues values) => myService.Where(o => myBelongs(o, values));

      public IQueryClause NotBelongsTo(TValues values) => myService.Where(o => !myBelongs(o, values));

      public IQueryClause Like(TValues values) => BelongsTo(values);

      public IQueryClause NotLike(TValues values) => NotBelongsTo(values);
    }
  }
}
