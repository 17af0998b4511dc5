// Stand-in for WPF's handler of a routed event (Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
