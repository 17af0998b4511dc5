// Stand-in for the platform's icons of a theming, as the components reach them: the theming's images of the icons, and
// an image's WPF image.
using System.Windows.Media;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons.ComponentIntegration
{
  public static class ThemingIconImagesEx
  {
    extension(ITheming theming)
    {
      public ThemedIconImages Icons => ThemingIconsEx.get_Icons(theming);
    }

    extension(ThemedIconImage image)
    {
      public ImageSource CurrentImageSource => ThemedIconManagerGetIconEx.get_CurrentImageSource(image);
    }
  }
}
