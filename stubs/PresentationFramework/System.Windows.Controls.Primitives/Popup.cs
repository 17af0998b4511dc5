// Stand-in for WPF's popup (PresentationFramework; test-only WPF under Mono): an element shown above others; nothing is
// shown here.
namespace System.Windows.Controls.Primitives
{
  public class Popup : FrameworkElement
  {
  }
}
