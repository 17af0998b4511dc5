// Stand-in for the platform's color theme manager: whether the theme is dark and the live value of a named colour.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components.Theming
{
  public interface IColorThemeManager
  {
    IProperty<bool> IsDarkTheme(Lifetime lifetime);

    /// <summary>Whether the theme is dark, live for as long as the manager lives.</summary>
    IProperty<bool> IsDarkTheme();

    IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color);
  }
}
