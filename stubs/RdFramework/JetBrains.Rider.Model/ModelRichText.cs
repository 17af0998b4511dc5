// Stand-in for the older protocol model's rich text (the IDE's UI, not rebuilt): here its plain text.
namespace JetBrains.Rider.Model
{
  public class ModelRichText
  {
    public ModelRichText(string text)
    {
      Text = text;
    }

    public string Text { get; }
  }
}
