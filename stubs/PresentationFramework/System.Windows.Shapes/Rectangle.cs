// Stand-in for WPF's rectangle (PresentationFramework; test-only WPF under Mono): the corner of 029's canvas's template.
namespace System.Windows.Shapes
{
  public sealed class Rectangle : Shape
  {
  }
}
