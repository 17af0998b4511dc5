// Stand-in for the platform's presentation of an action in a menu or tool bar: text, image, visibility, style.
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Actions
{
  public class ActionPresentation
  {
    public enum DisplayStyles
    {
      IconAndText,
      Icon,
      Text
    }

    public string Text { get; set; }
    public string Description { get; set; }
    public IconId Image { get; set; }
    public bool Visible { get; set; } = true;
    public DisplayStyles DisplayStyle { get; set; }
  }
}
