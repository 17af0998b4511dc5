// Stand-in for WPF's sizing of a window to its content (Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public enum SizeToContent
  {
    Manual,
    Width,
    Height,
    WidthAndHeight
  }
}
