// Stand-in for WPF's orientation of a panel's elements (Mono has no WPF), for the tests' output only.
namespace System.Windows.Controls
{
  public enum Orientation
  {
    Horizontal,
    Vertical
  }
}
