// Stand-in for WPF's control (Mono has no WPF), for the tests' output only: a framework element that draws nothing.
namespace System.Windows.Controls
{
  public class Control : FrameworkElement
  {
  }
}
