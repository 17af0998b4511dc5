// Stand-in for the product's service of a language, from the running shell's language manager; null where the
// language has none.
using System.Linq;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Psi
{
  public static class LanguageServiceEx
  {
    public static LanguageService LanguageService(this PsiLanguageType language) =>
      Shell.HasInstance ? Shell.Instance.GetComponents<ILanguageManager>().FirstOrDefault()?.TryGetService<LanguageService>(language) : null;
  }
}
