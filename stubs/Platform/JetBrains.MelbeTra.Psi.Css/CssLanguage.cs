// Stand-in for the CSS language engine's language type.
namespace JetBrains.MelbeTra.Psi.Css
{
  public class CssLanguage : PsiLanguageType
  {
    public static readonly CssLanguage Instance = new CssLanguage();

    private CssLanguage() : base("CSS", "CSS")
    {
    }
  }
}
