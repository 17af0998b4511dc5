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

    /// <summary>The news of a change made with a cookie, which tells its maker's changes from others.</summary>
    public AddRemoveEventArgs(T value, bool isAdding, object cookie) : this(value, isAdding)
    {
      Cookie = cookie;
    }

    public T Value { get; }

    public AddRemove Action => IsAdding ? AddRemove.Add : AddRemove.Remove;

    public object Cookie { get; }

    public bool IsAdding { get; }

    public bool IsRemoving => !IsAdding;
  }
}
