// Stand-in for the platform's arguments of a property's change: the new value.
namespace JetBrains.DataFlow
{
  public sealed class PropertyChangedEventArgs<T>
  {
    public PropertyChangedEventArgs(T newValue)
    {
      New = newValue;
    }

    public T New { get; }

    /// <summary>The new value, or the default when there is none.</summary>
    public T GetNewOrNull() => New;
  }
}
