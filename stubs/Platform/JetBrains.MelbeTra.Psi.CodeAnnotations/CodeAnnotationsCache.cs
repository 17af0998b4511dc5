// Stand-in for the product's cache of the code annotations (pure, not null) of declared elements (an index of the
// code model, not rebuilt): here no element is annotated.
namespace JetBrains.MelbeTra.Psi.CodeAnnotations
{
  public class CodeAnnotationsCache
  {
  }
}
