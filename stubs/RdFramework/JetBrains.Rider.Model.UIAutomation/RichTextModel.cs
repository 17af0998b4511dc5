// Stand-in for the IDE's model of a rich text that its UI shows (the IDE's UI, not rebuilt): here its plain text.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class RichTextModel
  {
    public RichTextModel(string text)
    {
      Text = text;
    }

    public string Text { get; }
  }
}
