// Stand-in for the platform's placement of the caret's line in the text control's view after a move.
namespace JetBrains.TextControl
{
  public enum CaretVisualPlacement
  {
    DontScrollIfVisible,
    Top,
    Bottom,
    Generic
  }
}
