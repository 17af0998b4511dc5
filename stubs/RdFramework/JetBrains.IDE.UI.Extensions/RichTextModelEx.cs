// Stand-in for the platform's rich text of the IDE's model of one.
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions
{
  public static class RichTextModelEx
  {
    public static JetBrains.UI.RichText.RichText ToRichText(this RichTextModel model) => new JetBrains.UI.RichText.RichText(model.Text);

    public static JetBrains.UI.RichText.RichText ToRichText(this JetBrains.Rider.Model.ModelRichText model) => new JetBrains.UI.RichText.RichText(model.Text);

    /// <summary>The label's plain text: the older model's text when it has one, else its content's.</summary>
    public static string GetText(this BeRichText richText) =>
      richText.Text.Maybe.HasValue ? richText.Text.Value?.Text : richText.Content.Value?.Text;
  }
}
