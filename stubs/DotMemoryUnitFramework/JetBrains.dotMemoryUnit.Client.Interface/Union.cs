// Stand-in for the memory unit-testing framework's query that keeps what any of its queries keeps.
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public class Union : Query
  {
    public Union(params Query[] queries)
    {
      Queries = queries;
    }

    public Query[] Queries { get; }
  }
}
