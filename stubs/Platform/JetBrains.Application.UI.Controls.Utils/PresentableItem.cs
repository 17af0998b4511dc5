// Stand-in for the platform's presentation of an item: an empty text and no images, until a presenter fills them.
using System.Collections.Generic;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.Utils
{
  public class PresentableItem : IPresentableItem
  {
    public PresentableItem()
    {
    }

    /// <summary>An item of no text, shown with the icon.</summary>
    public PresentableItem(JetBrains.UI.Icons.IconId icon) : this(icon, new RichText())
    {
    }

    /// <summary>An item of the text, shown with the icon.</summary>
    public PresentableItem(JetBrains.UI.Icons.IconId icon, RichText text)
    {
      RichText = text;
      if (icon != null)
        Images.Add(icon);
    }

    public RichText RichText { get; set; } = new RichText();

    public PresentableItemImageCollection Images { get; } = new PresentableItemImageCollection();
  }
}
