// Stand-in for WPF's registry of routed events (PresentationCore; Mono has no WPF), for the tests' output only; the
// handlers of a class get the event raised on any element of it, before the element's own handlers.
using System.Collections.Generic;

namespace System.Windows
{
  public static class EventManager
  {
    private static readonly List<(Type ClassType, RoutedEvent RoutedEvent, Delegate Handler)> ourClassHandlers =
      new List<(Type, RoutedEvent, Delegate)>();

    public static void RegisterClassHandler(Type classType, RoutedEvent routedEvent, Delegate handler)
    {
      lock (ourClassHandlers)
        ourClassHandlers.Add((classType, routedEvent, handler));
    }

    internal static void InvokeClassHandlers(UIElement element, RoutedEventArgs e)
    {
      (Type ClassType, RoutedEvent RoutedEvent, Delegate Handler)[] handlers;
      lock (ourClassHandlers)
        handlers = ourClassHandlers.ToArray();
      foreach (var handler in handlers)
        if (handler.RoutedEvent == e.RoutedEvent && handler.ClassType.IsInstanceOfType(element))
        {
          try
          {
            handler.Handler.DynamicInvoke(element, e);
          }
          catch (Reflection.TargetInvocationException exception) when (exception.InnerException != null)
          {
            Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
          }
        }
    }

    public static RoutedEvent RegisterRoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType) =>
      new RoutedEvent(name, routingStrategy, handlerType, ownerType);
  }
}
