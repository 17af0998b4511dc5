// Stand-in for WPF's panel (Mono has no WPF), for the tests' output only: a framework element that keeps
// its children, and draws nothing.
namespace System.Windows.Controls
{
  public class Panel : FrameworkElement
  {
    /// <summary>The elements the panel lays out, in order.</summary>
    public UIElementCollection Children { get; } = new UIElementCollection();

    /// <summary>The panel's elements are its visual children.</summary>
    protected override int VisualChildrenCount => Children.Count;

    protected override Media.Visual GetVisualChild(int index) => Children[index];
  }
}
