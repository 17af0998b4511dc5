// Stand-in for the platform's rich text of the IDE's model of one.
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions
{
  public static class RichTextModelEx
  {
    public static JetBrains.UI.RichText.RichText ToRichText(this RichTextModel model) => new JetBrains.UI.RichText.RichText(model.Text);
  }
}
