// Stand-in for WPF's registry of routed events (PresentationCore; Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public static class EventManager
  {
    public static RoutedEvent RegisterRoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType) =>
      new RoutedEvent(name, routingStrategy, handlerType, ownerType);
  }
}
