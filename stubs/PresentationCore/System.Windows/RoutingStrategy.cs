// Stand-in for WPF's ways a routed event goes through the elements (PresentationCore; Mono has no WPF), for the tests'
// output only.
namespace System.Windows
{
  public enum RoutingStrategy
  {
    Tunnel,
    Bubble,
    Direct
  }
}
