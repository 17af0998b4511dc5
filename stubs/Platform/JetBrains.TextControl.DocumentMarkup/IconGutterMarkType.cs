// Stand-in for the platform's kind of mark shown in the gutter beside a highlighter's lines: its icon, and what a click
// on it does with the data the highlighter carries (the editor calls it).
using JetBrains.UI.Icons;

namespace JetBrains.TextControl.DocumentMarkup
{
  public abstract class IconGutterMarkType
  {
    protected IconGutterMarkType(IconId icon)
    {
      Icon = icon;
    }

    public IconId Icon { get; }

    /// <summary>The mark was clicked; the highlighter's data is given (null for none).</summary>
    public abstract void OnClick(UserDataWrapper userData);
  }
}
