// Stand-in for WPF's binding of an input gesture to a command (PresentationCore; test-only WPF under Mono): the command
// and the gesture that runs it.
namespace System.Windows.Input
{
  public class InputBinding
  {
    public InputBinding(ICommand command, InputGesture gesture)
    {
      Command = command ?? throw new ArgumentNullException(nameof(command));
      Gesture = gesture ?? throw new ArgumentNullException(nameof(gesture));
    }

    public ICommand Command { get; set; }

    public InputGesture Gesture { get; set; }
  }
}
