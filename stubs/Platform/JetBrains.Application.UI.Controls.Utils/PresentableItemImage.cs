// Stand-in for the platform's image of a presented item: its icon and tooltip; an icon alone is an image without one.
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Controls.Utils
{
  public class PresentableItemImage
  {
    private PresentableItemImage(IconId icon, string toolTip)
    {
      Icon = icon;
      ToolTip = toolTip;
    }

    public IconId Icon { get; }

    public string ToolTip { get; }

    /// <summary>The tool tip, under its older name.</summary>
    public string ToolTipText => ToolTip;

    /// <summary>Which side of the text the image is drawn on; left unless set.</summary>
    public ImagePlacement Placement { get; set; }

    public static PresentableItemImage Create(IconId icon, string toolTip) => new PresentableItemImage(icon, toolTip);

    public static PresentableItemImage Create(IconId icon) => new PresentableItemImage(icon, null);

    public static implicit operator PresentableItemImage(IconId icon) => new PresentableItemImage(icon, null);
  }
}
