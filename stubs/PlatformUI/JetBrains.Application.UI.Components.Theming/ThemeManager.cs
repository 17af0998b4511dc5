// Stand-in for the IDE's manager of color themes where the host has none: the light theme is the current one, filled
// by the colour fillers given, and it never changes.
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components.Theming
{
  [ShellComponent]
  public class ThemeManager
  {
    private readonly ColorTheme myLightTheme = new ColorTheme();

    public ThemeManager(Lifetime lifetime, IThreading threading, IEnumerable<IThemeColorFiller> fillers)
    {
      foreach (var filler in fillers)
        filler.FillColorTheme(myLightTheme);
    }

    /// <summary>Fires the theme that became current.</summary>
    public ISignal<ColorTheme> ColorThemeChanged { get; } = new Signal<ColorTheme>("ThemeManager.ColorThemeChanged");

    public ColorTheme GetCurrentColorTheme() => myLightTheme;

    public IProperty<bool> IsDarkTheme(Lifetime lifetime) => new Property<bool>(lifetime, "ThemeManager.IsDarkTheme", false);
  }
}
