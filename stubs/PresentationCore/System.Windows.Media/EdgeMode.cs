// Stand-in for WPF's drawing of edges (PresentationCore; test-only WPF under Mono), with the values that the parts'
// compiled code holds.
namespace System.Windows.Media
{
  public enum EdgeMode
  {
    Unspecified = 0,
    Aliased = 1
  }
}
