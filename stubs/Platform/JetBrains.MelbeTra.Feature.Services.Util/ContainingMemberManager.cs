// Stand-in for the product's finder of the member, type and namespace that contain a range of a source file (a language
// engine, not rebuilt): the stand-ins' files hold no declarations, so none contains the range.
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public sealed class ContainingMemberManager
  {
    private static readonly ContainingMemberManager ourInstance = new ContainingMemberManager();

    public static ContainingMemberManager GetInstance(IPsiSourceFile sourceFile) => ourInstance;

    public void BindToPsi(IPsiSourceFile sourceFile, PsiLanguageType language, TextRange range, out IDeclaredElementEnvoy typeMember,
      out IDeclaredElementEnvoy typeElement, out IDeclaredElementEnvoy namespaceElement)
    {
      typeMember = null;
      typeElement = null;
      namespaceElement = null;
    }
  }
}
