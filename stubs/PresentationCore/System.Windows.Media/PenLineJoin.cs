// Stand-in for WPF's join of a pen's line segments (PresentationCore; test-only WPF under Mono), with WPF's values.
namespace System.Windows.Media
{
  public enum PenLineJoin
  {
    Miter = 0,
    Bevel = 1,
    Round = 2,
  }
}
