// Stand-in for WPF's decorator, an element that hosts one child (Mono has no WPF), for the tests' output only: made here,
// it hosts nothing and draws nothing.
namespace System.Windows.Controls
{
  public class Decorator : UIElement
  {
  }
}
