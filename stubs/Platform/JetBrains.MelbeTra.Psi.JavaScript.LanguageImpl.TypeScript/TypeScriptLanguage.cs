// Stand-in for the language engine's TypeScript language, a dialect of JavaScript (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl.TypeScript
{
  public class TypeScriptLanguage : JavaScriptLanguage
  {
    public TypeScriptLanguage(JavaScriptLanguage javaScript = null) : base("TYPE_SCRIPT", javaScript)
    {
    }
  }
}
