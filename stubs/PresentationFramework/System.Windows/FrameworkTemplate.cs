// Stand-in for WPF's template of elements (PresentationFramework; test-only WPF under Mono): the type that GraphML's
// writer writes as XAML; none is made here.
namespace System.Windows
{
  public abstract class FrameworkTemplate
  {
  }
}
