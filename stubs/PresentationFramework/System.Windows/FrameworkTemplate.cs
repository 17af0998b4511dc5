// Stand-in for WPF's template of elements (PresentationFramework; test-only WPF under Mono): the type that GraphML's
// writer writes as XAML; the factory of its root element, set until the template is sealed, whose elements it makes
// when its content is asked for.
namespace System.Windows
{
  public abstract class FrameworkTemplate
  {
    private FrameworkElementFactory myVisualTree;

    public FrameworkElementFactory VisualTree
    {
      get => myVisualTree;
      set
      {
        if (mySealed)
          throw new InvalidOperationException("A sealed template can't be changed.");
        myVisualTree = value;
      }
    }

    private bool mySealed;

    public void Seal() => mySealed = true;

    /// <summary>Makes the template's elements; its root, or null where it has none.</summary>
    public DependencyObject LoadContent() =>
      myVisualTree?.Create(null, new System.Collections.Generic.Dictionary<string, object>()) as DependencyObject;
  }
}
