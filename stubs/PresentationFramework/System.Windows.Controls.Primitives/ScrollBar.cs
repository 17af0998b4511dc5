// Stand-in for WPF's scroll bar (PresentationFramework; test-only WPF under Mono): the type and properties of the scroll
// bars of 029's canvas's template (no template is applied here, so none is shown).
namespace System.Windows.Controls.Primitives
{
  public class ScrollBar : RangeBase
  {
    public static readonly DependencyProperty OrientationProperty =
      DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ScrollBar), new FrameworkPropertyMetadata(Orientation.Vertical));

    public static readonly DependencyProperty ViewportSizeProperty = DependencyProperty.Register("ViewportSize", typeof(double), typeof(ScrollBar));
  }
}
