// Stand-in for WPF's walk of the visual tree (Mono has no WPF), for the tests' output only: a visual's parent and
// children are those it was added to and added (an element made here is in no tree until then).
namespace System.Windows.Media
{
  public static class VisualTreeHelper
  {
    public static DependencyObject GetParent(DependencyObject reference) => (reference as Visual)?.ParentVisual;

    public static int GetChildrenCount(DependencyObject reference) => (reference as Visual)?.ChildrenCount ?? 0;

    public static DependencyObject GetChild(DependencyObject reference, int childIndex) =>
      reference is Visual visual ? visual.GetChild(childIndex) : throw new ArgumentOutOfRangeException(nameof(childIndex));
  }
}
