// Stand-in for the memory unit-testing framework's query of objects or traffic: a line of queries narrows, each step,
// the set that the first one selects.
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public abstract class Query
  {
    /// <summary>What either query keeps.</summary>
    public static Query operator |(Query left, Query right) => new Union(left, right);
  }
}
