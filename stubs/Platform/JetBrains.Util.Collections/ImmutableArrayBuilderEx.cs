// Stand-in for the platform's immutable array made of a builder's items: the builder's own array when it is full, else
// a copy.
using System.Collections.Immutable;

namespace JetBrains.Util.Collections
{
  public static class ImmutableArrayBuilderEx
  {
    public static ImmutableArray<T> MoveOrCopyToImmutableArray<T>(this ImmutableArray<T>.Builder builder) =>
      builder.Capacity == builder.Count ? builder.MoveToImmutable() : builder.ToImmutable();
  }
}
