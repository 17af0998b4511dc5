// Stand-in for WPF's cap of a pen's line (PresentationCore; test-only WPF under Mono), with WPF's values.
namespace System.Windows.Media
{
  public enum PenLineCap
  {
    Flat = 0,
    Square = 1,
    Round = 2,
    Triangle = 3,
  }
}
