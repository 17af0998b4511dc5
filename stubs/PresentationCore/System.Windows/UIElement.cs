// Stand-in for WPF's element of a user interface (PresentationCore; Mono has no WPF), for the tests' output only: the
// properties that hold an element load under Mono, and an element made here is an object that draws nothing.
namespace System.Windows
{
  public class UIElement
  {
  }
}
