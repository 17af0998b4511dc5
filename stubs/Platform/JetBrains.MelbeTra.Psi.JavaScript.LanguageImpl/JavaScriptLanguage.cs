// Stand-in for the language engine's JavaScript language (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl
{
  public class JavaScriptLanguage : JetBrains.MelbeTra.Psi.PsiLanguageType
  {
    public JavaScriptLanguage(string name = "JAVA_SCRIPT", JetBrains.MelbeTra.Psi.PsiLanguageType baseLanguage = null) : base(name, name, baseLanguage)
    {
    }
  }
}
