// Stand-in for WPF's base of buttons (Mono has no WPF), for the tests' output only: its click, raised to the handlers
// added for it (a user's input is given by raising it).
namespace System.Windows.Controls.Primitives
{
  public class ButtonBase : ContentControl
  {
    public static readonly RoutedEvent ClickEvent =
      EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonBase));

    public event RoutedEventHandler Click
    {
      add => AddHandler(ClickEvent, value);
      remove => RemoveHandler(ClickEvent, value);
    }
  }
}
