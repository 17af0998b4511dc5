// Stand-in for the platform's rich text: here its plain text only.
namespace JetBrains.UI.RichText
{
  public class RichText
  {
    public RichText(string text)
    {
      Text = text;
    }

    public string Text { get; }

    public static implicit operator RichText(string text) => new RichText(text);

    public override string ToString() => Text;
  }
}
