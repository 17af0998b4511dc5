// Stand-in for the language engine's context that a data context's code resolves in: that of its source file, else
// every module's.
using JetBrains.Application.DataContext;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiDataContextEx
  {
    public static IModuleReferenceResolveContext GetContext(this IDataContext context) =>
      context.GetData(PsiDataConstants.SOURCE_FILE)?.GetResolveContext() as IModuleReferenceResolveContext ?? UniversalModuleReferenceContext.Instance;
  }
}
