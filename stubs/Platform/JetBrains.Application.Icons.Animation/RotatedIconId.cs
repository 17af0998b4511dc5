// Stand-in for the platform's icon that turns while it shows (a progress): the icon it turns.
using JetBrains.UI.Icons;

namespace JetBrains.Application.Icons.Animation
{
  public class RotatedIconId : IconId
  {
    public RotatedIconId(IconId icon) : base("Rotated " + icon)
    {
      Icon = icon;
    }

    public IconId Icon { get; }
  }
}
