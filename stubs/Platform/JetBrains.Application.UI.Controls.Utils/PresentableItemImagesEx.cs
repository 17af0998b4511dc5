// Stand-in for the platform's helper of a presented item's images: an icon with its tooltip added.
using System.Collections.Generic;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Controls.Utils
{
  public static class PresentableItemImagesEx
  {
    public static void Add(this IList<PresentableItemImage> images, IconId icon, string toolTip) => images.Add(PresentableItemImage.Create(icon, toolTip));
  }
}
