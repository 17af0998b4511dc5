// Stand-in for WPF's gesture of a key with modifiers (PresentationCore; test-only WPF under Mono): the key and the
// modifiers it is pressed with; no modifier is held here, so a key's news matches it where it needs none.
namespace System.Windows.Input
{
  public class KeyGesture : InputGesture
  {
    public KeyGesture(Key key) : this(key, ModifierKeys.None)
    {
    }

    public KeyGesture(Key key, ModifierKeys modifiers)
    {
      Key = key;
      Modifiers = modifiers;
    }

    public Key Key { get; }

    public ModifierKeys Modifiers { get; }

    public override bool Matches(object targetElement, InputEventArgs inputEventArgs) =>
      inputEventArgs is KeyEventArgs keyEventArgs && keyEventArgs.Key == Key && Modifiers == ModifierKeys.None;
  }
}
