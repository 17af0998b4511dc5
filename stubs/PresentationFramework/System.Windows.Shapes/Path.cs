// Stand-in for WPF's shape of a geometry (PresentationFramework; test-only WPF under Mono).
namespace System.Windows.Shapes
{
  public sealed class Path : Shape
  {
  }
}
