// Stand-in for WPF's arguments of a routed event telling a property's change (PresentationFramework; test-only WPF
// under Mono): the old and the new value.
namespace System.Windows
{
  public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
  {
    public RoutedPropertyChangedEventArgs(T oldValue, T newValue, RoutedEvent routedEvent) : base(routedEvent)
    {
      OldValue = oldValue;
      NewValue = newValue;
    }

    public T OldValue { get; }

    public T NewValue { get; }
  }
}
