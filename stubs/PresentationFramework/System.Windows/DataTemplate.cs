// Stand-in for WPF's template of the view of data (Mono has no WPF), for the tests' output only: the type of a column's
// cell template; a template of elements.
namespace System.Windows
{
  public class DataTemplate : FrameworkTemplate
  {
  }
}
