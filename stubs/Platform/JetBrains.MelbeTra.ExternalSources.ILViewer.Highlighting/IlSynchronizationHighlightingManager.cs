// Stand-in for the language engine's highlighting of the code that matches between the source and the IL viewer (an
// engine, not rebuilt; the host's text controls draw it): the range highlighted in each text control, one at a time.
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer.Highlighting
{
  [SolutionComponent]
  public class IlSynchronizationHighlightingManager
  {
    private readonly Dictionary<ITextControl, TextRange> myHighlightings = new Dictionary<ITextControl, TextRange>();

    /// <summary>The range highlighted in the text control; null for none.</summary>
    public TextRange? TryGetHighlighting(ITextControl textControl) =>
      myHighlightings.TryGetValue(textControl, out var range) ? range : (TextRange?) null;

    public void Show(ITextControl textControl, TextRange range) => myHighlightings[textControl] = range;

    public void Hide(ITextControl textControl) => myHighlightings.Remove(textControl);

    public void HideAll() => myHighlightings.Clear();
  }
}
