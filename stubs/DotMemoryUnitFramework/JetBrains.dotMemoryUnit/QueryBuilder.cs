// Stand-in for the memory unit-testing framework's builder of the queries of a memory check.
namespace JetBrains.dotMemoryUnit
{
  public sealed class QueryBuilder
  {
    /// <summary>The queries by the objects' type.</summary>
    public TypeQueryBuilder Type { get; } = new TypeQueryBuilder();
  }
}
