// Stand-in for WPF's state of a window (PresentationFramework), for running under Mono.
namespace System.Windows
{
  public enum WindowState
  {
    Normal,
    Minimized,
    Maximized
  }
}
