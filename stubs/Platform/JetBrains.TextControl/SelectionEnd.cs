// Stand-in for the platform's ends of a text control's selection that it can collapse to.
namespace JetBrains.TextControl
{
  public enum SelectionEnd
  {
    SameAsCaret,
    Start,
    End
  }
}
