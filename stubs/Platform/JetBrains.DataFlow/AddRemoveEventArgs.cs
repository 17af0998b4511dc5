// Stand-in for the platform's news of an item added to or removed from a collection.
namespace JetBrains.DataFlow
{
  public sealed class AddRemoveEventArgs<T>
  {
    public AddRemoveEventArgs(T value, bool isAdding)
    {
      Value = value;
      IsAdding = isAdding;
    }

    public T Value { get; }

    public bool IsAdding { get; }
  }
}
