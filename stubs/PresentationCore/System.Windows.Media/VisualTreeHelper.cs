// Stand-in for WPF's walk of the visual tree (Mono has no WPF), for the tests' output only: an element made here is in no
// tree, so it has no parent.
namespace System.Windows.Media
{
  public static class VisualTreeHelper
  {
    public static DependencyObject GetParent(DependencyObject reference) => null;
  }
}
