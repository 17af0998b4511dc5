// Stand-in for WPF's handler of a routed event telling a property's change (PresentationFramework; test-only WPF under
// Mono): the type that 029's canvas registers its change events with.
namespace System.Windows
{
  public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}
