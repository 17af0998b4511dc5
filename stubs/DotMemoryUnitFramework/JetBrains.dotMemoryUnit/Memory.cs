// Stand-in for the memory unit-testing framework's memory of the test process at a check, whose objects are queried;
// the profiler's snapshot answers the queries (none is taken here: no check gets one).
using System;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit
{
  public sealed class Memory
  {
    private readonly Func<Query, MemoryInfo> myEvaluate;

    internal Memory(Func<Query, MemoryInfo> evaluate)
    {
      myEvaluate = evaluate;
    }

    /// <summary>The objects that the query keeps.</summary>
    public ObjectSet GetObjects(Func<QueryBuilder, Query> where) => new ObjectSet(myEvaluate(where(new QueryBuilder())));
  }
}
