// Stand-in for WPF's routed command with a text (PresentationCore; Mono has no WPF), for the tests' output only.
namespace System.Windows.Input
{
  public class RoutedUICommand : RoutedCommand
  {
    public RoutedUICommand(string text, string name, Type ownerType) : base(name, ownerType)
    {
      Text = text;
    }

    public RoutedUICommand(string text, string name, Type ownerType, InputGestureCollection inputGestures) : base(name, ownerType, inputGestures)
    {
      Text = text;
    }

    public string Text { get; set; }
  }
}
