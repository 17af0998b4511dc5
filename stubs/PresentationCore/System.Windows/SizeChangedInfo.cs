// Stand-in for WPF's news of an element's new size (PresentationCore; test-only WPF under Mono): no layout pass runs
// here, so none is made.
namespace System.Windows
{
  public class SizeChangedInfo
  {
    private SizeChangedInfo()
    {
    }
  }
}
