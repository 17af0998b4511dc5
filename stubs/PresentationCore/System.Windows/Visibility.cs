// Stand-in for WPF's visibility of an element (PresentationCore; test-only WPF under Mono).
namespace System.Windows
{
  public enum Visibility : byte
  {
    Visible,
    Hidden,
    Collapsed
  }
}
