// Stand-in for the language engine's choice of a filter of code completion's CLR symbols on type parameters (an engine,
// not rebuilt).
namespace JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr
{
  public enum TypeParametersKind
  {
    NoMatter,
    WithTypeParameters,
    WithoutTypeParameters
  }
}
