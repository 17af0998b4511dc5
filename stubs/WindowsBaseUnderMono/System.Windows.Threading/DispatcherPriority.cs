// Stand-in for WPF's priority of a dispatcher's work (WindowsBase; test-only WPF under Mono, see the project): the ones
// that the parts name, with the values that their compiled code holds.
namespace System.Windows.Threading
{
  public enum DispatcherPriority
  {
    ContextIdle = 3,
    Input = 5,
    Loaded = 6,
    Render = 7,
    Normal = 9,
    Send = 10
  }
}
