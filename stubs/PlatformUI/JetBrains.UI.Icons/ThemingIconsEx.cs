// Stand-in for the images of the icons in a theming's theme (empty, since the icons are not drawn here), one set per
// theming, and the icon theme in use.
using System.Runtime.CompilerServices;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.UI.Icons
{
  public static class ThemingIconsEx
  {
    private static readonly ConditionalWeakTable<ITheming, ThemedIconImages> ourImages = new ConditionalWeakTable<ITheming, ThemedIconImages>();

    private static readonly ConditionalWeakTable<ITheming, JetBrains.DataFlow.IProperty<string>> ourIconThemes =
      new ConditionalWeakTable<ITheming, JetBrains.DataFlow.IProperty<string>>();

    extension(ITheming theming)
    {
      public ThemedIconImages Icons => ourImages.GetValue(theming, _ => new ThemedIconImages());

      /// <summary>The name of the icon theme in use, which a host that switches icon themes changes.</summary>
      public JetBrains.DataFlow.IProperty<string> CurrentIconTheme =>
        ourIconThemes.GetValue(theming, _ => new JetBrains.DataFlow.Property<string>("ITheming.CurrentIconTheme", "Default"));
    }
  }
}
