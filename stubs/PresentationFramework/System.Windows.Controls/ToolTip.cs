// Stand-in for WPF's tooltip (PresentationFramework; test-only WPF under Mono): a control shown above others; nothing is
// shown here.
namespace System.Windows.Controls
{
  public class ToolTip : ContentControl
  {
  }
}
