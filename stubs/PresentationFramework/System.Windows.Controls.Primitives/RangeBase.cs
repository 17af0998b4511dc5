// Stand-in for WPF's base of a control of a value in a range (PresentationFramework; test-only WPF under Mono): its
// properties, which 029's canvas binds its scroll bars' parts to in its template.
namespace System.Windows.Controls.Primitives
{
  public abstract class RangeBase : Control
  {
    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeBase));

    public static readonly DependencyProperty MaximumProperty =
      DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase), new FrameworkPropertyMetadata(1.0));

    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase));

    public static readonly DependencyProperty LargeChangeProperty =
      DependencyProperty.Register("LargeChange", typeof(double), typeof(RangeBase), new FrameworkPropertyMetadata(1.0));

    public static readonly DependencyProperty SmallChangeProperty =
      DependencyProperty.Register("SmallChange", typeof(double), typeof(RangeBase), new FrameworkPropertyMetadata(0.1));
  }
}
