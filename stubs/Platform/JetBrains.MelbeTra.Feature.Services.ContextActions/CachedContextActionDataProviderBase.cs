// Stand-in for the language engine's data of a context action over a file of a language (an engine, not rebuilt): the
// solution, the text control, the file and the caret's offset in the text control's document when the data was made.
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  public abstract class CachedContextActionDataProviderBase<TFile> : IContextActionDataProvider where TFile : class, IFile
  {
    protected CachedContextActionDataProviderBase(ISolution solution, ITextControl textControl, TFile psiFile)
    {
      Solution = solution;
      TextControl = textControl;
      PsiFile = psiFile;
      DocumentCaret = new DocumentOffset(textControl.Document, textControl.Caret.Offset());
    }

    public ISolution Solution { get; }

    public ITextControl TextControl { get; }

    public TFile PsiFile { get; }

    public DocumentOffset DocumentCaret { get; }
  }
}
