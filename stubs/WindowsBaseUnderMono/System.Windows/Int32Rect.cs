// Stand-in for WPF's rectangle of whole numbers (WindowsBase; test-only WPF under Mono, see the project): the type that
// the UI platform's bitmaps name.
namespace System.Windows
{
  public struct Int32Rect
  {
  }
}
