// Stand-in for the product's helpers of presentation: the language an element is presented in, that of its code (none
// the stand-ins' code model knows).
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public static class PresentationUtil
  {
    public static PsiLanguageType GetPresentationLanguage(IDeclaredElement element) => PsiLanguageType.Unknown;
  }
}
