// Stand-in for the refactoring engine's model of the extract method's page, that the IDE's view registry shows: the
// extract, its solution, language and the context names resolve in.
using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Psi;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.ExtractMethod
{
  public class ExtractMethodViewModel : IAutomation
  {
    public ExtractMethodViewModel(IExtractMethod extractMethod, ISolution solution, PsiLanguageType languageType,
      IModuleReferenceResolveContext resolveContext)
    {
      ExtractMethod = extractMethod;
      Solution = solution;
      LanguageType = languageType;
      ResolveContext = resolveContext;
    }

    public IExtractMethod ExtractMethod { get; }

    public ISolution Solution { get; }

    public PsiLanguageType LanguageType { get; }

    public IModuleReferenceResolveContext ResolveContext { get; }
  }
}
