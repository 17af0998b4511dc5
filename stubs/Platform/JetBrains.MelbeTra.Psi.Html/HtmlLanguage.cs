// Stand-in for the language engine's HTML language (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.Html
{
  public class HtmlLanguage : JetBrains.MelbeTra.Psi.PsiLanguageType
  {
    public HtmlLanguage() : base("HTML", "HTML")
    {
    }
  }
}
