// Stand-in for the platform's position of a text control's caret, to follow: the host's text control sets it as the
// caret moves.
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.TextControl.Coords;

namespace JetBrains.TextControl
{
  public static class TextControlCaretPositionEx
  {
    private static readonly ConditionalWeakTable<ITextControlCaret, IProperty<ITextControlPos>> ourPositions =
      new ConditionalWeakTable<ITextControlCaret, IProperty<ITextControlPos>>();

    extension(ITextControlCaret caret)
    {
      public IProperty<ITextControlPos> Position => ourPositions.GetValue(caret, _ => new Property<ITextControlPos>("Caret.Position"));
    }

    /// <summary>A caret that keeps its own position property: that one is its position.</summary>
    internal static void Keep(ITextControlCaret caret, IProperty<ITextControlPos> position) => ourPositions.Add(caret, position);
  }
}
