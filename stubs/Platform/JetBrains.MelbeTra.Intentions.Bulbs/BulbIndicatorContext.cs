// Stand-in for the language engine's place of a bulb (an engine, not rebuilt): the solution, the text control and the
// range it is at.
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public class BulbIndicatorContext
  {
    public BulbIndicatorContext(ISolution solution, ITextControl textControl, DocumentRange range)
    {
      Solution = solution;
      TextControl = textControl;
      Range = range;
    }

    public ISolution Solution { get; }

    public ITextControl TextControl { get; }

    public DocumentRange Range { get; }

    public DocOffset DocOffset => (DocOffset) Range.StartOffset.Offset;
  }
}
