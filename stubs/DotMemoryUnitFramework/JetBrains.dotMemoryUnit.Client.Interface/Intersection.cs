// Stand-in for the memory unit-testing framework's query that keeps what all its queries keep, one after another.
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public class Intersection : Query
  {
    public Intersection(params Query[] queries)
    {
      Queries = queries;
    }

    public Query[] Queries { get; }
  }
}
