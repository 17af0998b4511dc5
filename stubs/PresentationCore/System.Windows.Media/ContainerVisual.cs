// Stand-in for WPF's visual of visuals (PresentationCore; test-only WPF under Mono): its children and its transform;
// nothing is drawn here.
namespace System.Windows.Media
{
  public class ContainerVisual : Visual
  {
    public ContainerVisual()
    {
      Children = new VisualCollection(this);
    }

    public VisualCollection Children { get; }

    public Transform Transform { get; set; }

    protected override int VisualChildrenCount => Children.Count;

    protected override Visual GetVisualChild(int index) => Children[index];
  }
}
