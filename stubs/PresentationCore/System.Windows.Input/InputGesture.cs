// Stand-in for WPF's gesture of input that runs a command (PresentationCore; test-only WPF under Mono): whether the
// input given is the gesture.
namespace System.Windows.Input
{
  public abstract class InputGesture
  {
    public abstract bool Matches(object targetElement, InputEventArgs inputEventArgs);
  }
}
