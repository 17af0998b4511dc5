// Stand-in for the IDE's model of a part of a text and the id of the highlighting attributes that style it (none for
// the plain style).
namespace JetBrains.Rider.Model.UIAutomation
{
  public class RichAttributedStringModel
  {
    public RichAttributedStringModel(string text, string attributeId)
    {
      Text = text;
      AttributeId = attributeId;
    }

    public string Text { get; }

    public string AttributeId { get; }
  }
}
