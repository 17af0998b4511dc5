// Stand-in for WPF's routed event (PresentationCore; Mono has no WPF), for the tests' output only: its name, routing,
// handler type and owner.
namespace System.Windows
{
  public sealed class RoutedEvent
  {
    internal RoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType)
    {
      Name = name;
      RoutingStrategy = routingStrategy;
      HandlerType = handlerType;
      OwnerType = ownerType;
    }

    public string Name { get; }

    public RoutingStrategy RoutingStrategy { get; }

    public Type HandlerType { get; }

    public Type OwnerType { get; }
  }
}
