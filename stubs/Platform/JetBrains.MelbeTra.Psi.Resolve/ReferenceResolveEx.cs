// Stand-in for the language engine's resolving of a reference (the engine is not rebuilt): the stand-ins' references
// tell only whether they resolve, not to what, and have no place in a document.
using JetBrains.DocumentModel;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public static class ReferenceResolveEx
  {
    public static ResolveResultWithInfo Resolve(this IReference reference) => new ResolveResultWithInfo(null, reference.CheckResolveResult());

    public static DocumentRange GetDocumentRange(this IReference reference) => DocumentRange.InvalidRange;
  }
}
