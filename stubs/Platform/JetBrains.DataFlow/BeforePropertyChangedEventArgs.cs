// Stand-in for the platform's arguments of a property's coming change: the old and new values; a handler that sets
// Cancel keeps the old one. A change that only acknowledges a value already set is none here.
namespace JetBrains.DataFlow
{
  public sealed class BeforePropertyChangedEventArgs<T>
  {
    public BeforePropertyChangedEventArgs(T oldValue, T newValue)
    {
      Old = oldValue;
      New = newValue;
    }

    public T Old { get; }

    public T New { get; }

    public bool IsAcknowledging => false;

    public bool Cancel { get; set; }
  }
}
