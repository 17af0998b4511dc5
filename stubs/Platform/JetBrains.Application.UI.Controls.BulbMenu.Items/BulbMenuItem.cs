// Stand-in for the platform's item of the bulb menu: what it runs, its text, icon and place.
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.BulbMenu.Items
{
  public class BulbMenuItem
  {
    public BulbMenuItem(ExecutableItem executable, RichText text, IconId icon, IAnchor anchor)
    {
      Executable = executable;
      Text = text;
      Icon = icon;
      Anchor = anchor;
    }

    public ExecutableItem Executable { get; }
    public RichText Text { get; }
    public IconId Icon { get; }
    public IAnchor Anchor { get; }
  }
}
