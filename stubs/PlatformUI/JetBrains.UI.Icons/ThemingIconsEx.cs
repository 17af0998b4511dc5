// Stand-in for the images of the icons in a theming's theme (empty, since the icons are not drawn here), one set per
// theming.
using System.Runtime.CompilerServices;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.UI.Icons
{
  public static class ThemingIconsEx
  {
    private static readonly ConditionalWeakTable<ITheming, ThemedIconImages> ourImages = new ConditionalWeakTable<ITheming, ThemedIconImages>();

    extension(ITheming theming)
    {
      public ThemedIconImages Icons => ourImages.GetValue(theming, _ => new ThemedIconImages());
    }
  }
}
