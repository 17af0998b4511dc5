using System.Collections.ObjectModel;

namespace zaldaNia.Support
{
  /// <summary>
  /// A read-only list of exactly one item.
  /// </summary>
  public sealed class SingletonList<T> : ReadOnlyCollection<T>
  {
    public SingletonList(T item) : base(new[] { item })
    {
    }
  }
}
