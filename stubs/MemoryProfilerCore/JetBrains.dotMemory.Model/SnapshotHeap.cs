// Stand-in for the memory profiler's snapshot as its model reads it from the snapshot file. A snapshot file of the
// stand-in core is a plain record of "key: value" lines; it holds no objects nor types (the core measures nothing), so
// the heap read from it is empty: it tells its garbage collection ("gc") and whether allocations were collected
// ("allocations: collected").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Snapshot;
using JetBrains.dotMemory.Model.Interface.Traffic;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemory.Model
{
  public sealed class SnapshotHeap : ISnapshot, ITrafficService, ITypeTrafficAggregator, IMetadataService, IObjectTypeCollection, IObjectSizeCollection
  {
    private readonly Dictionary<TypeId, IRuntimeType> myTypes = new Dictionary<TypeId, IRuntimeType>();
    private readonly bool myAllocationsCollected;

    private SnapshotHeap(GCNumber gcNumber, bool allocationsCollected)
    {
      GCNumber = gcNumber;
      myAllocationsCollected = allocationsCollected;
    }

    public static SnapshotHeap Read(FileSystemPath file)
    {
      var record = File.ReadAllLines(file.FullPath).Select(line => line.Split(new[] {": "}, 2, StringSplitOptions.None))
        .Where(pair => pair.Length == 2).GroupBy(pair => pair[0]).ToDictionary(group => group.Key, group => group.Last()[1]);
      return new SnapshotHeap(new GCNumber(record.TryGetValue("gc", out var gc) ? int.Parse(gc) : 0),
        record.TryGetValue("allocations", out var allocations) && allocations == "collected");
    }

    public IReadOnlyList<HeapObject> Objects { get; } = new HeapObject[0];

    public GCNumber GCNumber { get; }

    public bool CanBeCalculated(GCNumber from, GCNumber to, IExecutionController executionController) => myAllocationsCollected && from <= to && to <= GCNumber;

    public TypeAggregate Aggregate(GCNumber from, GCNumber to, IExecutionController executionController) =>
      ObjectByTypeAggregator.Group(Objects.Where(o => o.AllocatedAfter >= from && o.AllocatedAfter <= to));

    public IRuntimeType GetRuntimeType(TypeId typeId) =>
      myTypes.TryGetValue(typeId, out var type) ? type : throw new KeyNotFoundException($"The snapshot has no type {typeId}");

    TypeId IObjectTypeCollection.this[int objectNumber] => Objects[objectNumber].TypeId;

    long IObjectSizeCollection.this[int objectNumber] => Objects[objectNumber].Size;

    public int Count => Objects.Count;
  }
}
