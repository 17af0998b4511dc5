// Stand-in for WPF's resizing of a window by the user (Mono has no WPF), for the tests' output only.
namespace System.Windows
{
  public enum ResizeMode
  {
    NoResize,
    CanMinimize,
    CanResize,
    CanResizeWithGrip
  }
}
