// Stand-in for WPF's result of a hit test (PresentationCore; test-only WPF under Mono): the type that the paths' visuals
// answer hit tests with; no visual is hit tested here.
namespace System.Windows.Media
{
  public abstract class HitTestResult
  {
  }
}
