// Stand-in for WPF's visual (PresentationCore; test-only WPF under Mono): the type of what the styles' renderers
// create; none is drawn here.
namespace System.Windows.Media
{
  public abstract class Visual
  {
  }
}
