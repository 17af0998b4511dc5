// Stand-in for WPF's way the keyboard moves the focus within an element (PresentationFramework; test-only WPF under
// Mono): the ones the parts name, with the values that their compiled code holds.
namespace System.Windows.Input
{
  public enum KeyboardNavigationMode
  {
    Continue = 0,
    None = 3
  }
}
