// Stand-in for the memory unit-testing framework's builder of the queries by the objects' type.
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit
{
  public sealed class TypeQueryBuilder
  {
    /// <summary>The objects of exactly the type.</summary>
    public Query Is<T>() => new QueryExpression(ExpressionType.TypeIs, Operation.Like, new[] {typeof(T).FullName});
  }
}
