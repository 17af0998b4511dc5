// Stand-in for WPF's affine matrix (WindowsBase; test-only WPF under Mono, see the project): the type that GraphML's
// serializers are keyed by; 029's graph, folding and GraphML call none of its members.
namespace System.Windows.Media
{
  public struct Matrix
  {
  }
}
