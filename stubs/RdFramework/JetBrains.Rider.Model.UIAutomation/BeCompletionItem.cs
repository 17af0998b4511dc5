// Stand-in for the IDE's model of an item of a text box's completion list (the IDE's UI, not rebuilt): its icon and text
// on the left, an optional shortcut text and icon on the right, and the text it puts in the box. Icons are the host's
// icon models.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeCompletionItem
  {
    public BeCompletionItem(string translatedText, BeRichText leftText, object leftIcon = null)
    {
      TranslatedText = translatedText;
      LeftText = leftText;
      LeftIcon = leftIcon;
    }

    public string TranslatedText { get; }

    public BeRichText LeftText { get; }

    public object LeftIcon { get; }

    public IOptProperty<BeRichText> RightText { get; } = new OptProperty<BeRichText>();

    public IOptProperty<object> RightIcon { get; } = new OptProperty<object>();
  }
}
