// Stand-in for WPF's context menu of an element (Mono has no WPF), for the tests' output only: made here, it is never
// shown; its items, the element it is placed at, and whether it is open, told when it closes.
namespace System.Windows.Controls
{
  public class ContextMenu : ItemsControl
  {
    private bool myIsOpen;

    public UIElement PlacementTarget { get; set; }

    public bool IsOpen
    {
      get => myIsOpen;
      set
      {
        bool wasOpen = myIsOpen;
        myIsOpen = value;
        if (wasOpen && !value)
          Closed?.Invoke(this, new RoutedEventArgs());
      }
    }

    public event RoutedEventHandler Closed;
  }
}
