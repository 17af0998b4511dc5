using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.PsiViewer
{
  /// <summary>
  /// The internal viewer of a file's code model tree: it shows the tree as it was when the viewer took it, through its
  /// presenter; once the file's text changes, the viewer is out of date.
  /// </summary>
  public class PsiViewer
  {
    [NotNull] private readonly IFile myFile;
    [CanBeNull] private readonly string myText;

    public PsiViewer([NotNull] IFile file)
    {
      myFile = file;
      myText = file.GetText();
      Presenter = new PsiViewerPresenter(this);
    }

    [NotNull] public IFile File => myFile;

    /// <summary>Presents the tree's nodes and references.</summary>
    [NotNull] public StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; }

    public bool IsUpToDate() => myFile.GetText() == myText;
  }
}
