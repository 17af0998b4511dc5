// Stand-in for the IDE's model of a label of rich text (the IDE's UI, not rebuilt): its content.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeRichText : BeControl
  {
    public BeRichText(RichTextModel content)
    {
      Content = new ViewableProperty<RichTextModel>(content);
    }

    public IViewableProperty<RichTextModel> Content { get; }
  }
}
