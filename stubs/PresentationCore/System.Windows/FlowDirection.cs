// Stand-in for WPF's direction of text (PresentationCore; test-only WPF under Mono), with WPF's values.
namespace System.Windows
{
  public enum FlowDirection
  {
    LeftToRight = 0,
    RightToLeft = 1,
  }
}
