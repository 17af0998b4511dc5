// Stand-in for the language engine's filter of code completion's CLR symbols (an engine, not rebuilt): the masks of the
// assembly, namespace, type and member it hides, the kind of symbol and the type parameters.
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters.CustomFilters;

namespace JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr
{
  public class ClrSymbolsFilter : ICustomCompletionFilter
  {
    public string AssemblyNameMaskString { get; set; }
    public string NamespaceMaskString { get; set; }
    public string TypeMaskString { get; set; }
    public string MemberMaskString { get; set; }
    public ElementKind ElementKind { get; set; }
    public TypeParametersKind HasTypeParameters { get; set; }
  }
}
