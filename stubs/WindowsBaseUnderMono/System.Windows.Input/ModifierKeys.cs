// Stand-in for WPF's modifier keys of the keyboard (WindowsBase; test-only WPF under Mono, see the project), with the
// values that the parts' compiled code holds.
namespace System.Windows.Input
{
  [Flags]
  public enum ModifierKeys
  {
    None = 0,
    Alt = 1,
    Control = 2,
    Shift = 4
  }
}
