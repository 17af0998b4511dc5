// Stand-in for the language engine's resolving, ahead of use, of the unqualified references in a file's signatures (the
// engine is not rebuilt): the stand-ins' references resolve when asked, so there is nothing to resolve ahead.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  public class AllNonQualifiedSignatureReferencesResolver
  {
    /// <summary>The context, if any, is for reading only.</summary>
    public void Process(IFile file, object context)
    {
    }
  }
}
