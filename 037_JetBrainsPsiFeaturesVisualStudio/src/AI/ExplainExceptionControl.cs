/*
 * Exposes a debugger exception explanation as a custom debug control bound to one syntax node. The
 * node is held as a pointer and resolved again on each read of Range, while the visual element is
 * only built when CreateControl is called, by handing the stored lifetime and editor to the
 * adornment factory.
 */
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Rider.Model;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.AI
{
  public class ExplainExceptionControl : ICustomDebugControl
  {
    private Lifetime myLifetime;
    private readonly ITreeNodePointer<ITreeNode> myNode;
    private ITextControl myEditor;
    private IExplainExceptionAdornmentFactory myAdornmentFactory;

    public ExplainExceptionControl(
      Lifetime lifetime,
      ITreeNodePointer<ITreeNode> node,
      ITextControl editor,
      IExplainExceptionAdornmentFactory adornmentFactory)
    {
      myLifetime = lifetime;
      myNode = node;
      myEditor = editor;
      myAdornmentFactory = adornmentFactory;
    }

    /// <summary>
    /// When the pointer no longer resolves to a node, the range is DocumentRange.InvalidRange
    /// instead of null.
    /// </summary>
    public DocumentRange Range =>
      myNode.GetTreeNode()?.GetDocumentRange() ?? DocumentRange.InvalidRange;

    public bool IsAnnotation => false;
    public RdAiMessageSource Source => RdAiMessageSource.EXCEPTION;

    public System.Windows.UIElement? CreateControl()
    {
      return myAdornmentFactory.CreateAdornment(myLifetime, myEditor);
    }
  }
}
