// Stand-in for WPF's alignment of text (PresentationCore; test-only WPF under Mono), with WPF's values.
namespace System.Windows
{
  public enum TextAlignment
  {
    Left = 0,
    Right = 1,
    Center = 2,
    Justify = 3,
  }
}
