// Stand-in for the commercial code editor's kinds of changes to its document's text.
namespace ActiproSoftware.Text
{
  public static class TextChangeTypes
  {
    public static readonly TextChangeType Custom = new TextChangeType("Custom");

    public static readonly TextChangeType Typing = new TextChangeType("Typing");
  }
}
