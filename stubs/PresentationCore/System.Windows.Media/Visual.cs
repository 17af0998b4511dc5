// Stand-in for WPF's visual (PresentationCore; test-only WPF under Mono): the type of what the styles' renderers
// create, an object of dependency properties in the visual that holds it; none is drawn here.
namespace System.Windows.Media
{
  public abstract class Visual : DependencyObject
  {
    /// <summary>The visual whose children hold this one.</summary>
    internal Visual ParentVisual;

    protected DependencyObject VisualParent => ParentVisual;
  }
}
