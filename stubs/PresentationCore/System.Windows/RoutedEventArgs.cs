// Stand-in for WPF's arguments of a routed event (PresentationCore; Mono has no WPF), for the tests' output only: the
// event they are of.
namespace System.Windows
{
  public class RoutedEventArgs : EventArgs
  {
    public RoutedEventArgs()
    {
    }

    public RoutedEventArgs(RoutedEvent routedEvent)
    {
      RoutedEvent = routedEvent;
    }

    public RoutedEvent RoutedEvent { get; set; }
  }
}
