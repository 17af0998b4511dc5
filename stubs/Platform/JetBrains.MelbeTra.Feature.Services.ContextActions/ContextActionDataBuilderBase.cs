// Stand-in for the language engine's builder of context actions' data over a file of a language (an engine, not
// rebuilt): the engine builds the data from the file of the text control's document.
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  public abstract class ContextActionDataBuilderBase<TLanguage, TFile> where TLanguage : PsiLanguageType where TFile : class, IFile
  {
    public abstract IContextActionDataProvider BuildFromPsi(ISolution solution, ITextControl textControl, TFile psiFile);
  }
}
