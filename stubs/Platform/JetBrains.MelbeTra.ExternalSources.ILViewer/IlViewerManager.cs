// Stand-in for the language engine's manager of the IL viewer's window (an engine, not rebuilt): the highlights of the
// matching code are shown only while the window is visible.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.ILViewer.Highlighting;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer
{
  [SolutionComponent]
  public class IlViewerManager
  {
    private readonly IlSynchronizationHighlightingManager myHighlightingManager;

    public IlViewerManager(IlSynchronizationHighlightingManager highlightingManager)
    {
      myHighlightingManager = highlightingManager;
    }

    /// <summary>Follows the window's visibility while the lifetime lasts.</summary>
    public void IlViewerContentFactory(Lifetime lifetime, IProperty<bool> visible) =>
      visible.Change.Advise(lifetime, _ =>
      {
        if (!visible.Value)
          myHighlightingManager.HideAll();
      });
  }
}
