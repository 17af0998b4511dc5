// Stand-in for the language engine's data of a context action of any language (an engine, not rebuilt): the solution,
// text control, source file and selection that the action is offered in.
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  public class LanguageIndependentContextActionDataProvider
  {
    public LanguageIndependentContextActionDataProvider(ISolution solution, ITextControl textControl, IPsiSourceFile sourceFile,
      DocumentRange documentSelection)
    {
      Solution = solution;
      TextControl = textControl;
      SourceFile = sourceFile;
      DocumentSelection = documentSelection;
    }

    public ISolution Solution { get; }

    public ITextControl TextControl { get; }

    public IPsiSourceFile SourceFile { get; }

    public DocumentRange DocumentSelection { get; }
  }
}
