// Stand-in for WPF's vertical alignment (PresentationFramework; test-only WPF under Mono), with WPF's values.
namespace System.Windows
{
  public enum VerticalAlignment
  {
    Top = 0,
    Center = 1,
    Bottom = 2,
    Stretch = 3,
  }
}
