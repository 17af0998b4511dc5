// Stand-in for WPF's device of a touch (PresentationCore; test-only WPF under Mono): the type that the canvas's touch
// contacts hold; no touch comes here.
namespace System.Windows.Input
{
  public abstract class TouchDevice
  {
  }
}
