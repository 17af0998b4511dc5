/*
 * Filters a type aggregate to the types whose TypeId is in a given collection, or, with equal set
 * to false, is not in it. FilterTraffic splits its progress into two equal sub-operations, one for
 * loading the parent aggregate and one for filtering its groups. Each group's TypeId is tested
 * against a sorted copy of the ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  [UsedImplicitly]
  public class IsOfTypeTrafficGenerator : ITrafficTypeGenerator
  {
    /// <summary>
    /// Enumerated again on every FilterTraffic call, so a lazy sequence is re-evaluated each time.
    /// </summary>
    private readonly IEnumerable<TypeId> myTypeIdCollection;
    private readonly bool myEqual;

    public IsOfTypeTrafficGenerator([NotNull] IEnumerable<TypeId> typeIdCollection, bool equal)
    {
      if (typeIdCollection == null) throw new ArgumentNullException(nameof(typeIdCollection));
      
      myTypeIdCollection = typeIdCollection;
      myEqual = equal;
    }

    public TypeAggregate FilterTraffic([NotNull] IEntityReference<TypeAggregate> parent, [NotNull] IExecutionController executionController)
    {
      using (var lifetime = new TransientLifetime("FilterTraffic"))
      using (executionController.StartProgress(2))
      {
        var typeIds = myTypeIdCollection.ToChunkArray();
        // Sorting the copy is what makes the BinarySearch calls below valid.
        QuickSorter.QuickSort(typeIds, null, null);

        TypeAggregate object2BytesReference = parent.GetEntity(executionController.CreateSubOperation(1), lifetime);

        var subOp = executionController.CreateSubOperation(1);
        using (subOp.StartProgress(object2BytesReference.Groups.Count))
        {
          // The choice of test is made once, outside the per-group filtering.
          Func<TypeStatistics, bool> isMatching = myEqual
            ? (Func<TypeStatistics, bool>) (p => typeIds.BinarySearch(p.TypeId) >= 0)
            : (p => typeIds.BinarySearch(p.TypeId) < 0);

          var chunkList = object2BytesReference.Groups.Where(isMatching).ToChunkList();
          return new TypeAggregate(chunkList);
        }
      }
    }
  }
}
