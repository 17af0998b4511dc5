// Stand-in for the platform's images of themed icons by their ids: the renderer is not rebuilt, so each icon is an empty
// (transparent) image of the standard icon size.
using System.Collections.Generic;
using JetBrains.UI.Icons;

namespace JetBrains.Application.Icons
{
  public class ThemedIconImages
  {
    private readonly Dictionary<string, ThemedIconImage> myImages = new Dictionary<string, ThemedIconImage>();

    public ThemedIconImage this[IconId icon]
    {
      get
      {
        lock (myImages)
        {
          if (!myImages.TryGetValue(icon.Name, out var image))
            myImages[icon.Name] = image = new ThemedIconImage(icon);
          return image;
        }
      }
    }
  }
}
