// Stand-in for the language engine's Razor (or a Razor dialect's) language (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.Razor
{
  public class RazorLanguage : JetBrains.MelbeTra.Psi.PsiLanguageType
  {
    public RazorLanguage(string name = "RAZOR", JetBrains.MelbeTra.Psi.PsiLanguageType baseLanguage = null) : base(name, name, baseLanguage)
    {
    }
  }
}
