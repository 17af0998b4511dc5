// Stand-in for WPF's popup (PresentationFramework; test-only WPF under Mono): an element shown above others, placed at an
// element with an offset, and whether it is open; nothing is shown here.
namespace System.Windows.Controls.Primitives
{
  public class Popup : FrameworkElement
  {
    public bool IsOpen { get; set; }

    public UIElement PlacementTarget { get; set; }

    public PlacementMode Placement { get; set; }

    public double HorizontalOffset { get; set; }

    public double VerticalOffset { get; set; }
  }
}
