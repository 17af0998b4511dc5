// Stand-in for WPF's routed command (PresentationCore; Mono has no WPF), for the tests' output only: a named command; with
// no routing of input here, it runs nowhere of itself.
namespace System.Windows.Input
{
  public class RoutedCommand : ICommand
  {
    public RoutedCommand(string name, Type ownerType)
    {
      Name = name;
      OwnerType = ownerType;
    }

    public RoutedCommand(string name, Type ownerType, InputGestureCollection inputGestures) : this(name, ownerType)
    {
      InputGestures = inputGestures ?? new InputGestureCollection();
    }

    /// <summary>The gestures that run the command.</summary>
    public InputGestureCollection InputGestures { get; } = new InputGestureCollection();

    public string Name { get; }

    public Type OwnerType { get; }

    public event EventHandler CanExecuteChanged
    {
      add { }
      remove { }
    }

    bool ICommand.CanExecute(object parameter) => true;

    void ICommand.Execute(object parameter)
    {
    }
  }
}
