// Stand-in for the refactoring engine's helper of a language (the engine is not rebuilt; the language is not looked at):
// the texts its pages show.
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactorings.Workflow
{
  public class RefactoringsHelper
  {
    public static RefactoringsHelper GetHelper(PsiLanguageType language) => new RefactoringsHelper();

    /// <summary>The text of the choice to declare a member static.</summary>
    public string GetDeclareStaticText() => "Declare &static";
  }
}
