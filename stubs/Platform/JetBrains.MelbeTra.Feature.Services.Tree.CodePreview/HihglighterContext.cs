// Stand-in for the product's context in which a code preview's highlighters are made: the documents' markups and the
// locks they are changed under.
using JetBrains.Application.Threading;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public class HihglighterContext
  {
    public HihglighterContext(IDocumentMarkupManager markupManager, IShellLocks locks)
    {
      MarkupManager = markupManager;
      Locks = locks;
    }

    public IDocumentMarkupManager MarkupManager { get; }

    public IShellLocks Locks { get; }
  }
}
