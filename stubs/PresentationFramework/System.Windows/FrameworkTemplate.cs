// Stand-in for WPF's template of elements (PresentationFramework; test-only WPF under Mono): the type that GraphML's
// writer writes as XAML; the factory of its root element, set until the template is sealed (none is applied here).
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
  }
}
