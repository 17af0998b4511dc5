// Stand-in for WPF's handler of a mouse button over an element (Mono has no WPF), for the tests' output only.
namespace System.Windows.Input
{
  public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
