// Stand-in for WPF's handler of the keyboard's focus moved (PresentationCore; test-only WPF under Mono).
namespace System.Windows.Input
{
  public delegate void KeyboardFocusChangedEventHandler(object sender, KeyboardFocusChangedEventArgs e);
}
