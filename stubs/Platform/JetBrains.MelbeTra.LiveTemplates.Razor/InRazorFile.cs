// Stand-in for the live templates engine's scope of Razor files (an engine, not rebuilt): the language of the code
// behind (none for any), and the same scope for another language.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Razor;

namespace JetBrains.MelbeTra.LiveTemplates.Razor
{
  public class InRazorFile : ITemplateScopePoint
  {
    public InRazorFile(RazorLanguage codeBehindLanguage = null)
    {
      CodeBehindLanguage = codeBehindLanguage;
    }

    public PsiLanguageType CodeBehindLanguage { get; }

    public InRazorFile NewInstance(RazorLanguage codeBehindLanguage) => new InRazorFile(codeBehindLanguage);
  }
}
