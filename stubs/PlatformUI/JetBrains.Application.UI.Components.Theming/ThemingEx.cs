// Stand-in for the platform's color theme of the IDE's theming (a host part, not rebuilt): the theme in use, which a
// themed element reads its colours from, and its change, which a host that switches themes fires.
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components.Theming
{
  public static class ThemingEx
  {
    private static readonly ConditionalWeakTable<ITheming, ColorTheme> ourThemes = new ConditionalWeakTable<ITheming, ColorTheme>();
    private static readonly ConditionalWeakTable<ITheming, Signal<ColorTheme>> ourChanges = new ConditionalWeakTable<ITheming, Signal<ColorTheme>>();

    extension(ITheming theming)
    {
      /// <summary>Fires the new theme when the theme in use changes.</summary>
      public Signal<ColorTheme> ColorThemeChanged => ourChanges.GetValue(theming, _ => new Signal<ColorTheme>("ITheming.ColorThemeChanged"));

      public ColorTheme GetCurrentColorTheme() => ourThemes.GetValue(theming, _ => new ColorTheme());
    }
  }
}
