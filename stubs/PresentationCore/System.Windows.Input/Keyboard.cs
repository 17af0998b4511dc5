// Stand-in for WPF's keyboard (PresentationCore; test-only WPF under Mono): its key events, the element given its focus,
// and the modifier keys held (none: no key is pressed here).
namespace System.Windows.Input
{
  public static class Keyboard
  {
    public static readonly RoutedEvent KeyUpEvent =
      EventManager.RegisterRoutedEvent("KeyUp", RoutingStrategy.Bubble, typeof(KeyEventHandler), typeof(Keyboard));

    public static readonly RoutedEvent PreviewKeyDownEvent =
      EventManager.RegisterRoutedEvent("PreviewKeyDown", RoutingStrategy.Tunnel, typeof(KeyEventHandler), typeof(Keyboard));

    public static ModifierKeys Modifiers => ModifierKeys.None;

    public static IInputElement FocusedElement { get; private set; }

    /// <summary>Gives the element the keyboard's focus; the element that has it.</summary>
    public static IInputElement Focus(IInputElement element) => FocusedElement = element;
  }
}
