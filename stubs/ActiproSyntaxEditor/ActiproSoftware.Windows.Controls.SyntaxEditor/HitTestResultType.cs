// Stand-in for the commercial code editor's kinds of what a point of a view is over.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public enum HitTestResultType
  {
    Other,
    ViewTextAreaOverCharacter,
    Character,
    CharacterEdgeAfter,
    CharacterEdgeBefore,
    OutsideTextRect
  }
}
