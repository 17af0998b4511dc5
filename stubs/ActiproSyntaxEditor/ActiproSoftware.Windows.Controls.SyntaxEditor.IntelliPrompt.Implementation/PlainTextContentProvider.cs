// Stand-in for the commercial code editor's content of quick info made of plain text.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
  public class PlainTextContentProvider
  {
    private readonly string myText;

    public PlainTextContentProvider(string text)
    {
      myText = text;
    }

    public object GetContent() => myText;
  }
}
