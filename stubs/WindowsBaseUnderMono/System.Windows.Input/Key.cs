// Stand-in for WPF's keys of the keyboard (WindowsBase; test-only WPF under Mono, see the project): the keys that the
// parts name, with the values that their compiled code holds.
namespace System.Windows.Input
{
  public enum Key
  {
    None = 0,
    Tab = 3,
    Return = 6,
    Enter = 6,
    Escape = 13,
    Space = 18,
    Left = 23,
    Up = 24,
    Right = 25,
    Down = 26,
    Delete = 32,
    C = 46,
    Y = 68,
    Z = 69,
    F1 = 90,
    F4 = 93,
    F11 = 100,
    LeftShift = 116,
    RightShift = 117,
    LeftCtrl = 118,
    RightCtrl = 119,
    LeftAlt = 120,
    RightAlt = 121,
    System = 156
  }
}
