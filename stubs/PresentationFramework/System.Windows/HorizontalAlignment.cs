// Stand-in for WPF's horizontal alignment of an element (Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public enum HorizontalAlignment
  {
    Left,
    Center,
    Right,
    Stretch
  }
}
