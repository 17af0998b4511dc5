// Stand-in for the language engine's ASP.NET language (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.Asp
{
  public class AspLanguage : JetBrains.MelbeTra.Psi.PsiLanguageType
  {
    public AspLanguage() : base("ASPX", "ASPX")
    {
    }
  }
}
